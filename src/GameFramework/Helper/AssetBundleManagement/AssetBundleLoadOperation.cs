/*
 * Wraps asynchronous asset bundle loads as IEnumerators, so that a Unity coroutine can yield one
 * and resume when it finishes. AssetBundleManager.Update calls each operation's Update every frame
 * for as long as it returns true, and drops it once it returns false. The coroutine side polls
 * IsDone through MoveNext. The scene operation waits for a bundle to load. The asset operation
 * then starts an asynchronous asset load. The manifest operation also installs the loaded manifest
 * into the manager.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameFramework.Helper.AssetBundleManagement
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public abstract string error { get; }

        public object Current
        {
            get { return null; }
        }

        /// <summary>
        /// Returning true keeps the coroutine waiting. It finishes once IsDone reports success or
        /// an error.
        /// </summary>
        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        public abstract bool IsDone();
        public abstract bool Update();
    }

    public class AssetBundleLoadSceneOperation : AssetBundleLoadOperation
    {
        string bundleName;
        LoadedAssetBundle loadedBundle;
        string loadingError;

        public AssetBundleLoadSceneOperation(string bundle)
        {
            bundleName = bundle;
        }

        public bool isStreamedSceneAssetBundle
        {
            get { return loadedBundle != null && loadedBundle.AssetBundle.isStreamedSceneAssetBundle; }
        }

        public override string error
        {
            get { return loadingError; }
        }

        public override bool IsDone()
        {
            // IsDone also ends on a recorded error, and it logs that error on every call that sees
            // it.
            if (loadedBundle == null && !string.IsNullOrEmpty(loadingError))
            {
                Debug.LogError(loadingError);
                return true;
            }

            return loadedBundle != null;
        }

        /// <summary>
        /// Polls the manager each frame. It stays in the in-progress list until the bundle and all
        /// its recorded dependencies are loaded.
        /// </summary>
        public override bool Update()
        {
            loadedBundle = AssetBundleManager.GetLoadedAssetBundle(bundleName, out loadingError);
            return loadedBundle == null;
        }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        string bundleName;
        string assetName;
        Type assetType;

        protected AssetBundleRequest request;

        string loadingError;

        public AssetBundleLoadAssetOperation(string bundle, string asset, Type type)
        {
            bundleName = bundle;
            assetName = asset;
            assetType = type;
        }

        public override string error
        {
            get { return loadingError; }
        }

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            if (request != null && request.isDone)
                return request.asset as T;
            return null;
        }

        public override bool IsDone()
        {
            if (request == null && !string.IsNullOrEmpty(error))
                return true;

            return request != null && request.isDone;
        }

        /// <summary>
        /// When the bundle becomes available, it starts the asset request and returns false. The
        /// request then completes without further ticks. A recorded error leaves the request null,
        /// so IsDone ends the wait.
        /// </summary>
        public override bool Update()
        {
            if (request != null)
                return false;

            var bundle = AssetBundleManager.GetLoadedAssetBundle(bundleName, out loadingError);
            if (bundle != null)
            {
                request = bundle.AssetBundle.LoadAssetAsync(assetName, assetType);
                return false;
            }
            return true;
        }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
    {
        string bundleDir;

        public AssetBundleLoadManifestOperation(string dir, string bundle, string asset, Type type)
            : base(bundle, asset, type)
        {
            bundleDir = dir;
        }

        /// <summary>
        /// Stays in the in-progress list until the manifest asset has finished loading, and then
        /// passes it to SetManifest exactly once before it is removed.
        /// </summary>
        public override bool Update()
        {
            base.Update();

            if (request != null && request.isDone)
            {
                AssetBundleManager.SetManifest(bundleDir, GetAsset<AssetBundleManifest>());
                return false;
            }
            return true;
        }
    }
}
