// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath
// (written on Save and on quit), so that they survive a restart.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, object> values = new Dictionary<string, object>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        internal static void Reload()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (var pair in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
            {
                var value = pair.Value.AsValue();
                // Each value's type comes from its JSON text: a string stays a string, a number
                // with a point or an E reads back as a float, and any other number reads back as
                // an int.
                if (value.GetValueKind() == JsonValueKind.String)
                {
                    values[pair.Key] = value.GetValue<string>();
                }
                else if (value.ToJsonString().Contains(".") || value.ToJsonString().Contains("E"))
                {
                    values[pair.Key] = value.GetValue<float>();
                }
                else
                {
                    values[pair.Key] = value.GetValue<int>();
                }
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            using (var stream = File.Create(FilePath))
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                writer.WriteStartObject();
                foreach (var pair in values)
                {
                    if (pair.Value is string)
                    {
                        writer.WriteString(pair.Key, (string)pair.Value);
                    }
                    else if (pair.Value is float)
                    {
                        // A float keeps its decimal point, so that it reads back as a float.
                        writer.WritePropertyName(pair.Key);
                        var text = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
                        // 3f formats as "3" and is written as 3.0, so Reload reads it back as a
                        // float. 1E+20 already holds an E and is written as it is.
                        writer.WriteRawValue(text.IndexOfAny(new[] { '.', 'E' }) >= 0 ? text : text + ".0");
                    }
                    else
                    {
                        writer.WriteNumber(pair.Key, (int)pair.Value);
                    }
                }
                writer.WriteEndObject();
            }
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }
}
