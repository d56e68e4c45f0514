// Replacement for the Game Framework asset: GlobalLocalisation, written from its callers in this repository.
namespace GameFramework.Localisation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using GameStructure;
    using Helper.Utils;
    using Preferences;
    using UnityEngine;

    /// <summary>
    /// Texts by key in the current language, from the CSV resource "Localisation" (a "KEY" column, then
    /// one column per language). The chosen language is stored in the preferences.
    /// </summary>
    public static class GlobalLocalisation
    {
        public const string kPreferencesLanguage = "Language";

        private static List<string> languages;
        private static Dictionary<string, IList<string>> texts;
        private static int languageIndex;

        /// <summary>The current language, e.g. "English" or "Chinese". Setting a language that the file
        /// has switches to it and stores the choice; any other value is ignored.</summary>
        public static string Language
        {
            get
            {
                EnsureLoaded();
                return languages[languageIndex];
            }
            set
            {
                EnsureLoaded();
                var index = languages.IndexOf(value);
                if (index >= 0)
                {
                    languageIndex = index;
                    PreferencesFactory.SetString(kPreferencesLanguage, value);
                }
            }
        }

        /// <summary>Reads the texts, and selects the stored language (else the first column).</summary>
        public static void Load()
        {
            languages = new List<string>();
            texts = new Dictionary<string, IList<string>>();
            var asset = GameManager.LoadResource<TextAsset>("Localisation");
            if (asset != null)
            {
                foreach (var row in FileHelper.LoadCsvFromReader(new StringReader(asset.text)))
                {
                    if (languages.Count == 0)
                    {
                        for (var i = 1; i < row.Count; i++)
                        {
                            languages.Add(row[i]);
                        }
                    }
                    else if (row.Count > 0 && !string.IsNullOrEmpty(row[0]))
                    {
                        texts[row[0]] = row;
                    }
                }
            }
            if (languages.Count == 0)
            {
                languages.Add("English");
            }
            languageIndex = Math.Max(0, languages.IndexOf(PreferencesFactory.GetString(kPreferencesLanguage)));
        }

        public static bool CanUseLanguage(string language)
        {
            EnsureLoaded();
            return languages.Contains(language);
        }

        /// <summary>The text in the current language, else in the first language, else the key itself.</summary>
        public static string GetText(string key)
        {
            EnsureLoaded();
            IList<string> row;
            if (key == null || !texts.TryGetValue(key, out row))
            {
                return key;
            }
            var column = languageIndex + 1;
            return column < row.Count && !string.IsNullOrEmpty(row[column]) ? row[column] : row.Count > 1 ? row[1] : key;
        }

        public static string FormatText(string key, params object[] args)
        {
            return string.Format(GetText(key), args);
        }

        private static void EnsureLoaded()
        {
            if (languages == null)
            {
                Load();
            }
        }
    }
}
