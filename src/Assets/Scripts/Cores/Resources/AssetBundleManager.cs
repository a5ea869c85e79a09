/*
 * Keeps a name-to-container map of asset bundles so that other code can register, look up and
 * unload them by bundle name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    public class AssetBundleManager
    {
        private Dictionary<string, AssetBundleContainer> _assetBundles = new Dictionary<string, AssetBundleContainer>();

        public void RegistBundle(string bundleName, AssetBundleContainer assetBundle)
        {
            if (!_assetBundles.ContainsKey(bundleName))
            {
                _assetBundles.Add(bundleName, assetBundle);
            }
            else
            {
                // Registering a name that already exists replaces its container without unloading
                // the old one.
                _assetBundles[bundleName] = assetBundle;
            }
        }

        public AssetBundleContainer GetAssetBundle(string bundleName)
        {
            AssetBundleContainer info = null;
            _assetBundles.TryGetValue(bundleName, out info);

            return info;
        }

        public void DestroyAssetBundle(string bundleName)
        {
            AssetBundleContainer container = GetAssetBundle(bundleName);

            if (container != null)
            {
                container.Unload();
            }
        }

        public void DestroyAll()
        {
            // Each entry is unloaded through its container's BundleName rather than its key, and
            // the entries stay in the map so their containers can be filled again later.
            foreach (var asset in _assetBundles)
            {
                DestroyAssetBundle(asset.Value.BundleName);
            }
        }
    }

}
