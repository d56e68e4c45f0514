// Stand-in for the Unity engine: AssetBundle and AssetBundleManifest over the stand-in's own plain
// text format (see the README): a first line "UnityStandIn AssetBundle", then one entry a line:
//   scene <name>                  a scene the bundle holds (a streamed scene bundle)
//   asset <name>                  an asset the bundle holds, resolved as Resources.Load(name, type)
//   bundle <name> [<dependency>]  in the manifest bundle: a bundle and the bundles it depends on
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        public const string Header = "UnityStandIn AssetBundle";

        private static readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

        private readonly string path;
        private readonly List<string> scenes = new List<string>();
        private readonly List<string> assets = new List<string>();
        private readonly Dictionary<string, string[]> bundles = new Dictionary<string, string[]>();

        private AssetBundle(string path)
        {
            this.path = path;
        }

        public bool isStreamedSceneAssetBundle
        {
            get { return scenes.Count > 0; }
        }

        /// <summary>Null, with an error logged, for a missing or invalid file or one already loaded.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            var fullPath = System.IO.Path.GetFullPath(path);
            if (loadedBundles.ContainsKey(fullPath))
            {
                Debug.LogError(string.Format("The AssetBundle '{0}' can't be loaded because another AssetBundle with the same files is already loaded.", path));
                return null;
            }
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fullPath);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Debug.LogError(string.Format("Unable to open archive file: {0}", path));
                return null;
            }
            if (lines.Length == 0 || lines[0].Trim() != Header)
            {
                Debug.LogError(string.Format("Failed to read data for the AssetBundle '{0}'.", path));
                return null;
            }
            var bundle = new AssetBundle(fullPath) { name = System.IO.Path.GetFileName(path) };
            foreach (var line in lines.Skip(1))
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2)
                {
                    continue;
                }
                switch (words[0])
                {
                    case "scene":
                        bundle.scenes.Add(words[1]);
                        break;
                    case "asset":
                        bundle.assets.Add(words[1]);
                        break;
                    case "bundle":
                        bundle.bundles[words[1]] = words.Skip(2).ToArray();
                        break;
                }
            }
            loadedBundles[fullPath] = bundle;
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // Loads synchronously and returns a request that is already complete, unlike Unity,
            // where the load finishes over later frames.
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var bundle in loadedBundles.Values.ToArray())
            {
                bundle.Unload(unloadAllObjects);
            }
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (destroyed)
            {
                return null;
            }
            if (type == typeof(AssetBundleManifest) && name == "AssetBundleManifest")
            {
                return bundles.Count > 0 ? new AssetBundleManifest(bundles) : null;
            }
            // Assets come from Resources by name, and only for names the bundle lists. Unity loads
            // them from the data in the bundle file.
            return assets.Contains(name) ? Resources.Load(name, type) : null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            // Like LoadFromFileAsync, this completes before returning.
            return new AssetBundleRequest(LoadAsset(name, type));
        }

        /// <summary>
        /// The argument is ignored, so objects already loaded are never destroyed here. Unity
        /// destroys them when the argument is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loadedBundles.Remove(path);
            destroyed = true;
        }
    }

    public sealed class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> bundles;

        internal AssetBundleManifest(Dictionary<string, string[]> bundles)
        {
            this.bundles = bundles;
        }

        public string[] GetAllAssetBundles()
        {
            return bundles.Keys.ToArray();
        }

        public string[] GetAllAssetBundlesWithVariant()
        {
            return bundles.Keys.Where(name => name.Contains(".")).ToArray();
        }

        /// <summary>Every bundle the named one depends on, directly or not.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var found = new List<string>();
            var pending = new Queue<string>(Direct(assetBundleName));
            while (pending.Count > 0)
            {
                var dependency = pending.Dequeue();
                if (dependency != assetBundleName && !found.Contains(dependency))
                {
                    found.Add(dependency);
                    foreach (var next in Direct(dependency))
                    {
                        pending.Enqueue(next);
                    }
                }
            }
            return found.ToArray();
        }

        private string[] Direct(string name)
        {
            string[] dependencies;
            return bundles.TryGetValue(name, out dependencies) ? dependencies : new string[0];
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            Complete();
        }

        public AssetBundle assetBundle { get; private set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object loaded)
        {
            asset = loaded;
            Complete();
        }

        public Object asset { get; private set; }
    }
}
