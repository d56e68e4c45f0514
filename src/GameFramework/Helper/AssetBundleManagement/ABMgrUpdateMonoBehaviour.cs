/*
 * Brings the local asset bundle cache up to date from a remote server, then starts the asset
 * bundle manager from local files. TryUpdate is the entry point. When a base URL is given, it
 * first runs the remote step, which compares the remote info's version and per-bundle hashes with
 * the cached or packaged info, asks the subclass to confirm the download size, downloads the
 * manifest bundle and the changed bundles, and then verifies the cache. Local initialization runs
 * only if no error was reported. Progress and errors go through one handler, and a final call with
 * progress 1 ends each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using GameFramework.GameStructure;
using GameFramework.Helper.Utils;

namespace GameFramework.Helper.AssetBundleManagement
{
    /// <summary>
    /// Subclasses supply the confirmation prompt and the status messages. WaitForConfirmUpdate
    /// declines an update by setting isContinueUpdate to false before it finishes.
    /// </summary>
    public abstract class ABMgrUpdateMonoBehaviour : MonoBehaviour
    {
        protected bool isContinueUpdate = true;

        /// <summary>
        /// With a null or empty baseUrl, the remote step is skipped and only the local
        /// initialization runs. A remote error is still passed to the handler, and it stops the
        /// local initialization.
        /// </summary>
        protected IEnumerator TryUpdate(string baseUrl, Action<float, string> handler)
        {
            if (!GameKernel.IsActive || !GameKernel.Instance.AssetBundleEnabled)
            {
                Debug.Log("AssetBundle Management not enabled, cancel prorcessing!");
                handler(1, null);
                yield break;
            }

            string interruptError = null;
            if (!string.IsNullOrEmpty(baseUrl))
            {
                    yield return TryUpdateAssetsFromRemote(baseUrl, (progress, error) =>
                    {
                        handler(progress, error);
                        if (!string.IsNullOrEmpty(error))
                            interruptError = error;
                    });
            }

            if (string.IsNullOrEmpty(interruptError))
            {
                ShowMessage("ABMgr.Ready");
                yield return AssetBundleManager.InitializeFromLocalDir(handler);
            }
        }

        /// <summary>
        /// The remote info downloaded here is saved over the cached copy only after every changed
        /// bundle has downloaded. An interrupted update therefore leaves the older version number
        /// in the cache, and the same bundles are fetched again next time.
        /// </summary>
        private IEnumerator TryUpdateAssetsFromRemote(string baseUrl, Action<float, string> handler)
        {
            ShowMessage("ABMgr.Connecting");

            var platformName = AssetBundleManager.PlatformName;

            baseUrl = string.Format("{0}/{1}", baseUrl.TrimEnd('/', '\\'), platformName);
            var remoteInfo = new AssetBundlesInfo();
            yield return AssetBundleManager.FetchRemoteAssetBundlesInfo(remoteInfo, baseUrl);
            // A version of 0 is the default of a fresh AssetBundlesInfo, so it means the download
            // or the JSON parse failed.
            if (remoteInfo.version == 0)
            {
                handler(1, "Unable to obtain remote assets info.");
                yield break;
            }

            var localInfo = AssetBundleManager.GetCachingAssetBundlesInfo();
            var localIsPackaged = false;
            if (localInfo.version == 0)
            { // Not found caching, try packaged
                localInfo = AssetBundleManager.GetPackagedAssetBundlesInfo();
                localIsPackaged = true;
            }

            // An equal or older remote version counts as up to date, even when hashes differ.
            if (remoteInfo.version <= localInfo.version)
            {
                handler(1, null);
                yield break;
            }

            var localBundles = new Dictionary<string, string>();
            foreach (var b in localInfo.sizeInfo)
                localBundles.Add(b.name, b.hash);

            var updateBundles = new List<AssetBundleNameSize>();
            var remoteNames = new List<string>();
            long updateSize = 0;
            foreach (var info in remoteInfo.sizeInfo)
            {
                remoteNames.Add(info.name);
                // A bundle is downloaded when it is new or when its hash changed. Its size is
                // added to the total shown for confirmation.
                if (!localBundles.ContainsKey(info.name) || localBundles[info.name] != info.hash)
                {
                    updateBundles.Add(info);
                    updateSize += info.size;
                }
            }

            if (updateBundles.Count == 0)
            {
                handler(1, null);
                yield break;
            }

            ShowMessage("ABMgr.Updating");
            // Reset before each prompt so that a decline from an earlier run does not carry over.
            isContinueUpdate = true;
            yield return WaitForConfirmUpdate(updateSize);
            if (!isContinueUpdate)
            {
                Shutdown();
                yield break;
            }

            ShowMessage(string.Empty);

            string interruptError = null;
            long loadedSize = 0;

            // The manifest bundle is named after the platform, and it is fetched before the
            // bundles. Its own errors abort the update before any bundle is downloaded.
            yield return AssetBundleManager.CacheRemoteAssetBundle(baseUrl, platformName, (progress, error) =>
            {
                if (!string.IsNullOrEmpty(error))
                    interruptError = error;
            });

            if (!string.IsNullOrEmpty(interruptError))
            {
                handler(1, interruptError);
                yield break;
            }

            foreach (var b in updateBundles)
            {
                yield return AssetBundleManager.CacheRemoteAssetBundle(baseUrl, b.name, (progress, error) =>
                {
                    // Overall progress weights each bundle by its size. For example, with
                    // updateSize 300 and bundles of 100 and 200, the second bundle at 50% reports
                    // (100 + 200 × 0.5) / 300 ≈ 0.67.
                    handler((loadedSize + b.size * progress) / updateSize, error);
                    if (!string.IsNullOrEmpty(error))
                        interruptError = error;
                });

                if (!string.IsNullOrEmpty(interruptError))
                    break;
                loadedSize += b.size;
            }

            if (string.IsNullOrEmpty(interruptError))
            {
                AssetBundleManager.CacheRemoteInfo(remoteInfo);
                // Stale bundles are deleted only when the local info came from the cache, because
                // packaged files do not live in the caching directory.
                if (!localIsPackaged)
                    foreach (var b in localInfo.sizeInfo)
                    {
                        if (!remoteNames.Contains(b.name))
                            AssetBundleManager.RemoveCachedAssetBundle(b.name);
                    }
            }

            if (string.IsNullOrEmpty(interruptError))
            {
                ShowMessage("ABMgr.Verifying");
                // The info is re-read from disk so that verification checks the just-written
                // remote info against the files actually cached.
                localInfo = AssetBundleManager.GetCachingAssetBundlesInfo();
                yield return AssetBundleManager.TestCachedAssetBundles(localInfo, (progress, error) =>
                {
                    handler(progress, error);
                    if (!string.IsNullOrEmpty(error))
                        interruptError = error;
                });
            }

            handler(1, interruptError);
        }

        protected abstract IEnumerator WaitForConfirmUpdate(long updateSize);
        protected abstract void ShowMessage(string message);

        protected void Shutdown()
        {
            Application.Quit();
        }
    }
}
