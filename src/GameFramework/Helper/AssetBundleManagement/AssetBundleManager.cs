/*
 * A static manager loads asset bundles from a directory described by a manifest bundle. It tracks
 * asynchronous bundle creation, reference counts and dependencies, and remaps names to active
 * variants. A hidden ticker object calls Update every frame. Update moves finished creation
 * requests into the loaded or error tables, and it ticks pending load operations.
 * InitializeFromDirectory, through SetManifest, must succeed before any load: while Manifest is
 * null, loads return null. The manager also reads and writes the per-platform info JSON, downloads
 * bundles into the caching directory, and verifies them for the update behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using GameFramework.GameStructure;
using GameFramework.GameObjects.Components;
using GameFramework.Helper.Utils;

namespace GameFramework.Helper.AssetBundleManagement
{
    /// <summary>
    /// Describes one set of bundles. A version of 0 is the default and stands for missing or
    /// unreadable info.
    /// </summary>
    [Serializable]
    public class AssetBundlesInfo
    {
        public long totalSize;
        public int version;
        public List<AssetBundleNameSize> sizeInfo = new List<AssetBundleNameSize>();
    }

    [Serializable]
    public class AssetBundleNameSize
    {
        public string name;
        public string hash;
        public long size;
    }

    /// <summary>
    /// Created lazily on a GameObject that survives scene loads. It exists only so that
    /// AssetBundleManager.Update runs every frame.
    /// </summary>
    public class AssetBundleManagerTicker : MonoBehaviour
    {
        private static AssetBundleManagerTicker _instance;
        internal static AssetBundleManagerTicker Instance
        {
            get
            {
                if (_instance == null)
                {
                    var mgr = new GameObject("~ABMgrTicker");
                    _instance = mgr.AddComponent<AssetBundleManagerTicker>();
                    DontDestroyOnLoad(mgr);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Empty on purpose. Calling it through Instance is enough to create the ticker.
        /// </summary>
        internal void ProcessingStart()
        {
        }

        void Update()
        {
            AssetBundleManager.Update();
        }
    }

    public class AssetBundleManager
    {
        /// <summary>
        /// 场景加载开始回调
        /// </summary>
        public delegate void DelegateSceneLoadingStarted();
        /// <summary>
        /// 场景加载结束回调
        /// </summary>
        public delegate void DelegateSceneLoadingEnded();

        public const string kSimulateAssetBundles = "kSimulateAssetBundles";

        private static string mBundlesDir;
        private static string[] mBundlesWithVariants = new string[0];
        private static string[] mActiveVariants = new string[0];
        private static string[] mAllBundles = new string[0];

        /// <summary>
        /// Bundles whose file load is still in flight, keyed by the remapped bundle name. Update
        /// moves each finished one into mCreatedBundles or mCreatingErrors.
        /// </summary>
        private static Dictionary<string, AssetBundleCreateRequest> mCreatingBundles = new Dictionary<string, AssetBundleCreateRequest>();
        private static List<AssetBundleLoadOperation> mInProgressOperations = new List<AssetBundleLoadOperation>();
        private static Dictionary<string, string> mCreatingErrors = new Dictionary<string, string>();
        private static Dictionary<string, LoadedAssetBundle> mCreatedBundles = new Dictionary<string, LoadedAssetBundle>();
        // Dependent AssetBundle references for create.
        private static Dictionary<string, string[]> mDependencies = new Dictionary<string, string[]>();

        public static AssetBundleManifest Manifest { get; set; }
        public static event DelegateSceneLoadingStarted SceneLoadingStarted;
        public static event DelegateSceneLoadingEnded SceneLoadingEnded;

        public static void SetVariants(string[] variants)
        {
            if (variants != null)
                mActiveVariants = variants;
        }

        /// <summary>
        /// Returns false only when it queued a new file load, which tells the caller to load
        /// dependencies too. It returns true when there is no manifest, when the bundle is already
        /// loaded (its reference count goes up), or when it is already in flight.
        /// </summary>
        private static bool LoadAssetBundleInternal(string bundleName)
        {
            if (Manifest == null)
            {
                return true;
            }

            LoadedAssetBundle bundle = null;
            if (mCreatedBundles.TryGetValue(bundleName, out bundle))
            {
                ++bundle.ReferencedCount;
                return true;
            }

            if (mCreatingBundles.ContainsKey(bundleName))
                return true;

            var fullPath = string.Format("{0}/{1}", mBundlesDir, bundleName);
            var request = AssetBundle.LoadFromFileAsync(fullPath);

            mCreatingBundles.Add(bundleName, request);
            return false;
        }

        private static void LoadAssetBundle(string bundleName)
        {
            if (!LoadAssetBundleInternal(bundleName))
                LoadDependencies(bundleName);
        }

        private static void LoadDependencies(string bundleName)
        {
            // GetAllDependencies returns indirect dependencies as well, so the loop below loads
            // the whole chain without recursion.
            string[] dependencies = Manifest.GetAllDependencies(bundleName);
            if (dependencies.Length == 0)
            {
                return;
            }

            for (int i = 0; i < dependencies.Length; i++)
                dependencies[i] = RemapVariantName(dependencies[i]);

            mDependencies[bundleName] = dependencies;
            foreach (var dependency in dependencies)
                LoadAssetBundleInternal(dependency);
        }

        // Unload an AssetBundle and its dependencies.
        public static void UnloadAssetBundle(string bundle)
        {
            // Remapped the same way as at load time, so a base name unloads the chosen variant.
            bundle = RemapVariantName(bundle);
            UnloadAssetBundleInternal(bundle);

            UnloadDependencies(bundle);
        }

        public static void UnloadAllAssetBundles()
        {
            for (var i = 0; i < mInProgressOperations.Count; i++)
                mInProgressOperations[i] = null;
            mInProgressOperations.Clear();

            mCreatingBundles.Clear();

            foreach (var b in mCreatedBundles.Values)
            {
                if (b != null && b.AssetBundle != null)
                    b.AssetBundle.Unload(false);
            }
            mCreatingErrors.Clear();
            mCreatedBundles.Clear();

            mDependencies.Clear();
        }

        private static void UnloadDependencies(string bundle)
        {
            string[] dependencies = null;
            if (!mDependencies.TryGetValue(bundle, out dependencies))
                return;

            // Loop dependencies.
            foreach (var dependency in dependencies)
            {
                UnloadAssetBundleInternal(dependency);
            }

            mDependencies.Remove(bundle);
        }

        private static void UnloadAssetBundleInternal(string bundle)
        {
            LoadedAssetBundle loadedBundle = null;
            if (!mCreatedBundles.TryGetValue(bundle, out loadedBundle))
                return;

            // Unload(false) keeps assets already taken from the bundle alive. Only the bundle's
            // own data is freed.
            if (--loadedBundle.ReferencedCount == 0)
            {
                mCreatedBundles.Remove(bundle);
                loadedBundle.AssetBundle.Unload(false);
            }
        }

        /// <summary>
        /// Remaps the asset bundle name to the best fitting asset bundle variant.
        /// </summary>
        private static string RemapVariantName(string bundleName)
        {
            // For example, with variant bundles {"hero.hd", "hero.sd"} and active variants {"sd",
            // "hd"}, "hero" matches both. "sd" sits at index 0, so "hero.sd" wins. When no
            // candidate's suffix is active, every candidate scores int.MaxValue - 1, and the first
            // one is chosen with a warning. When no candidate shares the base name, the name is
            // returned unchanged.
            string[] bundlesWithVariant = mBundlesWithVariants;

            string[] split = bundleName.Split('.');

            int bestFit = int.MaxValue;
            int bestFitIndex = -1;
            // Loop all the assetBundles with variant to find the best fit variant assetBundle.
            for (int i = 0; i < bundlesWithVariant.Length; i++)
            {
                string[] curSplit = bundlesWithVariant[i].Split('.');
                if (curSplit[0] != split[0])
                    continue;

                int found = Array.IndexOf(mActiveVariants, curSplit[1]);

                if (found == -1)
                    found = int.MaxValue - 1;

                if (found < bestFit)
                {
                    bestFit = found;
                    bestFitIndex = i;
                }
            }

            if (bestFit == int.MaxValue - 1)
            {
                Debug.LogWarning("Ambiguous asset bundle variant chosen because there was no matching active variant: " + bundlesWithVariant[bestFitIndex]);
            }

            return bestFitIndex == -1 ? bundleName : bundlesWithVariant[bestFitIndex];
        }

        /// <summary>
        /// Checks if an AssetBundle is a AssetBundle.
        /// </summary>
        public static bool IsAssetBundle(string bundle)
        {
            // Compares against the exact names in the manifest, before variant remapping.
            return Array.IndexOf(mAllBundles, bundle) != -1;
        }

        public static string PlatformName
        {
            get { return GetPlatformForAssetBundles(Application.platform); }
        }

        /// <summary>
        /// Platforms not listed, such as the editor, give null.
        /// </summary>
        private static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            string platformStr = null;
            switch (platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    platformStr = "iOS";
                    break;
                case RuntimePlatform.Android:
                    platformStr = "Android";
                    break;
                case RuntimePlatform.WindowsPlayer:
                    platformStr = "Windows";
                    break;
                case RuntimePlatform.WebGLPlayer:
                    platformStr = "WebGL";
                    break;
                case RuntimePlatform.PS4:
                    platformStr = "PS4";
                    break;
                case RuntimePlatform.XboxOne:
                    platformStr = "XboxOne";
                    break;
            }
            return platformStr;
        }

        internal static string PackagedDir
        {
            get { return string.Format("{0}/AssetBundles/{1}", Application.streamingAssetsPath, PlatformName); }
        }

        internal static string CachingDir
        {
            get { return string.Format("{0}/AssetBundles/{1}", Application.persistentDataPath, PlatformName); }
        }

        /// <summary>
        /// Initialize from AssetBundles some directory.
        /// </summary>
        public static IEnumerator InitializeFromDirectory(string bundleDir, Action<bool> finishedEvent)
        {
            // Forces the ticker into existence, because the load queued below finishes only
            // through Update.
            AssetBundleManagerTicker.Instance.ProcessingStart();

            bundleDir = bundleDir.TrimEnd('/', '\\'); // ..../xx/
            var platformName = PlatformName;
            var bundleFile = GetManifestBundleFile(bundleDir, platformName);
            if (bundleFile == null)
            {
                finishedEvent(false);
                yield break;
            }

            // The manifest bundle is queued like any other bundle under the platform name, and the
            // manifest operation then reads the "AssetBundleManifest" asset from it.
            var request = AssetBundle.LoadFromFileAsync(bundleFile);
            mCreatingBundles.Add(platformName, request);

            var operation = new AssetBundleLoadManifestOperation(bundleDir, platformName, "AssetBundleManifest", typeof(AssetBundleManifest));

            mInProgressOperations.Add(operation);
            yield return operation;

            if (!string.IsNullOrEmpty(operation.error))
            {
                Debug.LogError(operation.error);
                finishedEvent(false);
                yield break;
            }
            finishedEvent(true);
        }

        private static string GetManifestBundleFile(string bundleDir, string platformName)
        {
            if (!Directory.Exists(bundleDir))
            {
                Debug.LogErrorFormat("Asset bundles directory {0} does not exists.", bundleDir);
                return null;
            }

            var manifestFile = string.Format("{0}/{1}", bundleDir, platformName);
            if (!File.Exists(manifestFile))
            {
                Debug.LogError("Asset bundle file for manifest does not exists.");
                return null;
            }
            return manifestFile;
        }

        internal static IEnumerator TestCachedAssetBundles(AssetBundlesInfo info, Action<float, string> handler)
        {
            // A synchronous load that only checks the cached manifest bundle is readable. It is
            // unloaded at once, and the manifest object returned before the unload is the one
            // checked for null.
            var bundle = AssetBundle.LoadFromFile(string.Format("{0}/{1}", CachingDir, PlatformName));
            if (bundle == null)
            {
                handler(1, "Failed to load cached AssetBundle Manifest!");
                yield break;
            }
            var manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            bundle.Unload(false);
            if (manifest == null)
            {
                handler(1, "Invalid AssetBundle Manifest bundle!");
                yield break;
            }

            var totalSize = info.totalSize;
            long loadedSize = 0;
            foreach (var b in info.sizeInfo)
            {
                var targetFile = string.Format("{0}/{1}", CachingDir, b.name);
                if (!File.Exists(targetFile))
                {
                    handler(1, string.Format("AssetBundle {0} not exists!", b.name));
                    yield break;
                }
                var request = AssetBundle.LoadFromFileAsync(targetFile);
                while (!request.isDone)
                {
                    // Progress is weighted by size against info.totalSize. For example, with a
                    // total of 1000 and 400 already checked, a 200-byte bundle at 50% reports 0.5.
                    handler((loadedSize + b.size * request.progress) / totalSize, null);
                    yield return null;
                }

                if (request.assetBundle == null)
                {
                    handler(1, string.Format("Invalid AssetBundle {0}!", b.name));
                    yield break;
                }

                // Unload(true) frees everything, since the bundle was opened only to prove it
                // loads.
                request.assetBundle.Unload(true);
                loadedSize += b.size;
            }
            handler(1, null);
        }

        internal static IEnumerator InitializeFromLocalDir(Action<float, string> handler)
        {
            // Uses the cache only when its info file has a positive version. Otherwise, or when
            // the cache fails to initialize, it falls back to the packaged directory. The error
            // sentinel is cleared on success.
            var cachingInfo = GetAssetBundlesInfoFormDirectory(CachingDir);
            string error = "Unable fetch assets in the caching directory.";
            if (cachingInfo.version > 0)
            {
                yield return InitializeFromDirectory(CachingDir, (succeed) =>
                {
                    if (succeed)
                        error = null;
                });
            }
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogWarning(error);
                error = null;
                yield return InitializeFromDirectory(PackagedDir, (succeed) =>
                {
                    if (!succeed)
                        error = "The packaged assets has been damaged.";
                });
            }
            handler(1, error);
        }

        internal static IEnumerator FetchRemoteAssetBundlesInfo(AssetBundlesInfo remoteInfo, string baseUrl)
        {
            // Fills the caller's object in place. On a request or parse failure it stays at
            // version 0, which callers treat as failure.
            yield return WebHelper.GetAsync(string.Format("{0}/{1}.json", baseUrl, PlatformName), (json, error) =>
            {
                if (string.IsNullOrEmpty(error))
                    JsonHelper.FromJsonOverwrite(json, remoteInfo, out error);

                if (!string.IsNullOrEmpty(error))
                    Debug.LogErrorFormat("Unable to obtain the remote assets info:{0}", error);
            });
        }

        internal static AssetBundlesInfo GetCachingAssetBundlesInfo()
        {
            return GetAssetBundlesInfoFormDirectory(CachingDir);
        }

        internal static AssetBundlesInfo GetPackagedAssetBundlesInfo()
        {
            return GetAssetBundlesInfoFormDirectory(PackagedDir);
        }

        /// <summary>
        /// A missing file gives an empty info with version 0. A damaged file is logged, and
        /// whatever the parse left is returned.
        /// </summary>
        internal static AssetBundlesInfo GetAssetBundlesInfoFormDirectory(string dir)
        {
            var fileName = string.Format("{0}/{1}.json", dir, PlatformName);
            var info = new AssetBundlesInfo();
            string error = null;
            if (File.Exists(fileName))
                JsonHelper.FromJsonOverwrite(FileHelper.ReadSmallFile(fileName), info, out error);

            if (!string.IsNullOrEmpty(error))
                Debug.LogWarningFormat("The assets info has been damaged: {0}", error);

            return info;
        }

        internal static void CacheRemoteInfo(AssetBundlesInfo remoteInfo)
        {
            // Never writes info with a non-positive version, so the cache cannot be marked as
            // holding version 0.
            if (remoteInfo == null || remoteInfo.version <= 0)
                return;

            FileHelper.WriteSmallFile(string.Format("{0}/{1}.json", CachingDir, PlatformName), JsonUtility.ToJson(remoteInfo));
        }

        internal static void RemoveCachedAssetBundle(string name)
        {
            var fileName = string.Format("{0}/{1}", CachingDir, name);
            // The name comes from remote or cached info. A name containing ".." could resolve
            // outside the cache, so only paths under CachingDir are deleted. A delete failure is
            // logged and not thrown.
            if (!IsInCachingDir(fileName))
            {
                Debug.LogWarningFormat("Can't remove assets {0}: path is outside the caching directory.", name);
                return;
            }
            if (!File.Exists(fileName))
                return;
            try
            {
                File.Delete(fileName);
            }
            catch (Exception ex)
            {
                Debug.LogWarningFormat("Can't remove unused assets {0}: {1}", name, ex);
            }
        }

        internal static IEnumerator CacheRemoteAssetBundle(string baseUrl, string bundle, Action<float, string> handler)
        {
            using (UnityWebRequest uwr = new UnityWebRequest(string.Format("{0}/{1}", baseUrl, bundle), UnityWebRequest.kHttpVerbGET))
            {
                var file = string.Format("{0}/{1}", CachingDir, bundle);
                // The same containment check as for removal applies, so a bundle name cannot write
                // outside the caching directory.
                if (!IsInCachingDir(file))
                {
                    handler(1, string.Format("Invalid AssetBundle name {0}!", bundle));
                    yield break;
                }
                // Bundle names may contain folders, as in "ui/menu", so the parent directory is
                // created before DownloadHandlerFile writes the response straight to disk.
                var path = file.Substring(0, file.LastIndexOf("/"));
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                uwr.downloadHandler = new DownloadHandlerFile(file);
                var request = uwr.SendWebRequest();
                while (!request.isDone)
                {
                    handler(request.progress, null);
                    yield return null;
                }

                if (uwr.isNetworkError || uwr.isHttpError)
                    handler(1, uwr.error);
                else
                    handler(1, null);
            }
        }

        private static bool IsInCachingDir(string file)
        {
            // A trailing separator is appended so that a sibling such as ".../Android2/x" does not
            // pass as inside ".../Android".
            var root = Path.GetFullPath(CachingDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).StartsWith(root, StringComparison.Ordinal);
        }

        internal static bool SetManifest(string dir, AssetBundleManifest manifest)
        {
            AssetBundleManagerTicker.Instance.ProcessingStart();
            if (manifest != null && Directory.Exists(dir))
            {
                mBundlesDir = dir;

                mBundlesWithVariants = manifest.GetAllAssetBundlesWithVariant();
                mAllBundles = manifest.GetAllAssetBundles();

                Manifest = manifest;
                UnloadAssetBundle(PlatformName);
                return true;
            }

            mBundlesWithVariants = new string[0];
            mAllBundles = new string[0];
            Manifest = null;
            return false;
        }

        /// <summary>
        /// Returns null while the bundle or any recorded dependency is still loading, which keeps
        /// operations polling. A recorded error for the bundle itself returns null with the error
        /// set.
        /// </summary>
        internal static LoadedAssetBundle GetLoadedAssetBundle(string bundle, out string error)
        {
            if (mCreatingErrors.TryGetValue(bundle, out error))
                return null;

            LoadedAssetBundle bundleResult = null;
            if (!mCreatedBundles.TryGetValue(bundle, out bundleResult))
                return null;

            // No dependencies are recorded, only the bundle itself is required.
            string[] dependencies = null;
            if (!mDependencies.TryGetValue(bundle, out dependencies))
                return bundleResult;

            // Make sure all dependencies are loaded
            foreach (var dependency in dependencies)
            {
                if (mCreatingErrors.TryGetValue(dependency, out error))
                    return bundleResult;

                // Wait all the dependencies to bundles
                LoadedAssetBundle dependentBundle;
                if (!mCreatedBundles.TryGetValue(dependency, out dependentBundle))
                    return null;
            }

            return bundleResult;
        }

        internal static void Update()
        {
            // Finished keys are collected first and removed after the loop, because a Dictionary
            // cannot be changed while it is being enumerated.
            var done = new List<string>();
            foreach (var iter in mCreatingBundles)
            {
                var request = iter.Value;
                if (!request.isDone)
                    continue;

                done.Add(iter.Key);

                if (request.assetBundle != null)
                {
                    mCreatedBundles.Add(iter.Key, new LoadedAssetBundle(request.assetBundle));
                }
                else if (!mCreatingErrors.ContainsKey(iter.Key))
                {
                    mCreatingErrors.Add(iter.Key, "invalid bundle.");
                }
            }
            foreach (var key in done)
                mCreatingBundles.Remove(key);

            // The index advances only when an operation is kept, because RemoveAt shifts the next
            // one into slot i.
            for (int i = 0; i < mInProgressOperations.Count;)
            {
                if (!mInProgressOperations[i].Update())
                {
                    mInProgressOperations.RemoveAt(i);
                }
                else
                    i++;
            }
        }

        public static bool SimulateAssetBundleInEditor
        {
            get { return false; }
        }

        private static AssetBundleLoadAssetOperation LoadAssetAsync(string bundle, string asset, Type type)
        {
            // Returns null when no manifest is set or the name is not a manifest bundle. The
            // public wrapper turns that null into a warning and a null result.
            if (Manifest == null)
                return null;

            if (!IsAssetBundle(bundle))
            {
                return null;
            }

            bundle = RemapVariantName(bundle);
            LoadAssetBundle(bundle);

            var operation = new AssetBundleLoadAssetOperation(bundle, asset, type);

            mInProgressOperations.Add(operation);

            return operation;
        }

        private static AssetBundleLoadSceneOperation LoadSceneAsync(string bundle)
        {
            if (Manifest == null)
                return null;

            if (!IsAssetBundle(bundle))
            {
                return null;
            }

            bundle = RemapVariantName(bundle);
            LoadAssetBundle(bundle);

            var operation = new AssetBundleLoadSceneOperation(bundle);

            mInProgressOperations.Add(operation);

            return operation;
        }

        /// <summary>
        /// SceneLoadingStarted fires only after the bundle load is queued, and SceneLoadingEnded
        /// fires on both the error and success paths, so listeners always get a matching pair.
        /// Additive loads are awaited. Single-scene loads go through SceneTransition when it is
        /// active, and otherwise through SceneManager.LoadScene.
        /// </summary>
        public static IEnumerator LoadSceneAsync(string bundle, string sceneName, bool isAdditive)
        {
            string realSceneName = GameManager.GetIdentifierScene(sceneName);

            var request = LoadSceneAsync(bundle);
            if (request == null)
            {
                Debug.LogWarningFormat("Scene bundle {0} load error!", bundle);
                yield break;
            }

            if (SceneLoadingStarted != null)
                SceneLoadingStarted();

            yield return request;

            // Check is scene AssetBudle
            if (!request.isStreamedSceneAssetBundle || !string.IsNullOrEmpty(request.error))
            {
                if (string.IsNullOrEmpty(request.error))
                    Debug.LogErrorFormat("AssetBundle {0} is not a streamed scene AssetBundle.", bundle);
                else
                    Debug.LogError(request.error);
                if (SceneLoadingEnded != null)
                    SceneLoadingEnded();
                yield break;
            }

            if (isAdditive)
            {
                yield return SceneManager.LoadSceneAsync(realSceneName, LoadSceneMode.Additive);
            }
            else
            {
                if (SceneTransition.IsActive)
                    SceneTransition.Instance.LoadScene(realSceneName);
                else
                    SceneManager.LoadScene(realSceneName);
            }

            if (SceneLoadingEnded != null)
                SceneLoadingEnded();
        }

        /// <summary>
        /// finishedEvent is called exactly once, with null on any failure, including an asset that
        /// is missing from a bundle that loaded.
        /// </summary>
        public static IEnumerator LoadAssetAsync<T>(string bundle, string asset, Action<T> finishedEvent) where T : UnityEngine.Object
        {
            var request = LoadAssetAsync(bundle, asset, typeof(T));
            if (request == null)
            {
                Debug.LogWarningFormat("Asset bundle {0} load error!", bundle);
                finishedEvent(null);
                yield break;
            }

            yield return request;

            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogError(request.error);
                finishedEvent(null);
                yield break;
            }

            var foundAsset = request.GetAsset<T>();
            if (foundAsset == null)
            {
                Debug.LogWarningFormat("Asset {0} in bundle {1} not found!", asset, bundle);
            }

            finishedEvent(foundAsset);
        }
    }
}
