/*
 * Pairs a loaded AssetBundle with a reference count. The count starts at 1, and
 * UnloadAssetBundleInternal unloads the bundle when it reaches 0.
 */
using UnityEngine;

namespace GameFramework.Helper.AssetBundleManagement
{
    public class LoadedAssetBundle
    {
        public AssetBundle AssetBundle { get; private set; }
        public int ReferencedCount { get; set; }

        public LoadedAssetBundle(AssetBundle asset)
        {
            AssetBundle = asset;
            ReferencedCount = 1;
        }
    }
}
