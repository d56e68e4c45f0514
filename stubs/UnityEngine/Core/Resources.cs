// Stand-in for the Unity engine: Resources and the plain asset types. A prefab comes from the host's
// prefab builders; a ScriptableObject is filled from a JSON file under src/Resources (a field holding
// an engine object names that object's Resources path; "m_Script" may name the asset's class); other
// files load as TextAssets; sprites, clips and textures that no file defines are blank placeholders
// named by their path.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (loaded.TryGetValue((path, systemTypeInstance), out asset) && asset)
            {
                return asset;
            }
            asset = Find(path, systemTypeInstance);
            if (asset)
            {
                loaded[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }

        internal static void Reset()
        {
            loaded.Clear();
        }

        private static Object Find(string path, Type type)
        {
            var prefab = Runtime.LoadPrefab(path);
            if (prefab != null && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                return type.IsAssignableFrom(typeof(GameObject)) ? prefab : prefab.GetComponent(type);
            }
            var file = FindFile(path);
            var name = Path.GetFileName(path);
            Object asset = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file != null)
                {
                    var json = File.ReadAllText(file);
                    var script = ScriptOf(json);
                    asset = ScriptableObject.CreateInstance(script != null && type.IsAssignableFrom(script) ? script : type);
                    JsonUtility.FromJsonOverwrite(json, asset);
                }
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                // The file is read and decoded as text, so the bytes property later gives this
                // text re-encoded as UTF-8 rather than the file's raw bytes as in Unity.
                asset = file == null ? null : new TextAsset(File.ReadAllText(file));
            }
            else if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                // Any other concrete asset type is made blank even when no file exists at the
                // path, while Unity's Resources.Load returns null for a path it cannot find.
                asset = (Object)Activator.CreateInstance(type, true);
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }

        /// <summary>The class an asset file names in its "m_Script" field (the asset's script, as in Unity), or null.</summary>
        private static Type ScriptOf(string json)
        {
            using (var document = System.Text.Json.JsonDocument.Parse(json, new System.Text.Json.JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = System.Text.Json.JsonCommentHandling.Skip }))
            {
                System.Text.Json.JsonElement script;
                if (document.RootElement.ValueKind != System.Text.Json.JsonValueKind.Object || !document.RootElement.TryGetProperty("m_Script", out script))
                {
                    return null;
                }
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var type = assembly.GetType(script.GetString());
                    if (type != null)
                    {
                        return type;
                    }
                }
                return null;
            }
        }

        private static string FindFile(string path)
        {
            var folder = Path.Combine(Runtime.ResourcesPath, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            var files = Directory.GetFiles(folder, Path.GetFileName(path) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            return files.Length > 0 ? files[0] : null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Only the constructor runs in this stub; Unity's CreateInstance also calls the new
            // object's Awake and OnEnable.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(content); }
        }

        public override string ToString()
        {
            return content;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels = new Color[0];

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        /// <summary>Uploads the pixels; there is nothing to upload to here.</summary>
        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }

        public Rect rect { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored and not stored here, unlike Unity, where the sprite
            // keeps it.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
