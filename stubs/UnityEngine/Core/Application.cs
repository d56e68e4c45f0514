// Stand-in for the Unity engine: Application, with the device values the host sets.
using System;
using System.Globalization;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17,
        PS4 = 25,
        XboxOne = 27
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese,
        Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak,
        Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional,
        Unknown
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android in this stub, whereas Unity reports the platform actually running.
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            // Always true here. Unity returns false in the editor outside play mode.
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// These have public setters in this stub. In Unity they are read-only.
        /// </summary>
        public static string persistentDataPath { get; set; }

        public static string streamingAssetsPath { get; set; }

        public static NetworkReachability internetReachability { get; set; }

        /// <summary>From the environment's language (LANGUAGE, LC_ALL, LANG) unless the host sets it.</summary>
        public static SystemLanguage systemLanguage { get; set; }

        /// <summary>Whether the host has a builder for the scene.</summary>
        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            // Unity checks the scenes in the build. This stub answers only through
            // Runtime.HasScene.
            return Runtime.HasScene(levelName);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Runtime.QuitRequested = true;
        }

        internal static void Reset(string dataPath)
        {
            persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
            systemLanguage = LanguageOf(Environment.GetEnvironmentVariable("LANGUAGE") ?? Environment.GetEnvironmentVariable("LC_ALL") ?? Environment.GetEnvironmentVariable("LANG") ?? "en");
        }

        /// <summary>Maps a locale name such as "zh_CN.UTF-8", "zh-TW" or "fr" to the engine's language.</summary>
        public static SystemLanguage LanguageOf(string locale)
        {
            var name = locale.Split('.', ':')[0].Replace('_', '-');
            if (name.StartsWith("zh", StringComparison.OrdinalIgnoreCase))
            {
                var traditional = name.EndsWith("TW", StringComparison.OrdinalIgnoreCase) || name.EndsWith("HK", StringComparison.OrdinalIgnoreCase) || name.IndexOf("Hant", StringComparison.OrdinalIgnoreCase) >= 0;
                return traditional ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
            try
            {
                var english = CultureInfo.GetCultureInfo(name).TwoLetterISOLanguageName;
                SystemLanguage language;
                return Enum.TryParse(CultureInfo.GetCultureInfo(english).EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
            catch (CultureNotFoundException)
            {
                return SystemLanguage.Unknown;
            }
        }
    }
}
