/*
 * Downloads asset bundles into Unity's cache and loads them into registered containers. PreCaching
 * fetches one bundle version into the cache while it drives the download gauge, and it reports
 * failure through the shared LoadBundle.downloadInterrupted flag. QueueBundleInfo records which
 * bundle to load and builds its URL, and DownloadAsset then loads that bundle from the cache or
 * the network into the container the AssetBundleManager holds for it. Both paths use the one
 * _bundleURL builder, so a PreCaching call replaces the URL that QueueBundleInfo set.
 */
using System.Collections;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    public class ImportAssetBundles : Presenter
    {
        public static string extension = ".usf";
        public string BundleName
        {
            get
            {
                return _bundleName;
            }
        }
        
        private string _bundleName;
        private int _version;
        private ResourceManager.ResourceCategory _category;
        private StringBuilder _bundleURL = new StringBuilder(256);
        private AssetBundleManager _assetManager;
        private bool _isSetMaterial = true;

        protected override void Awake()
        {
            // Disabled so that Unity runs no per-frame callbacks for it; coroutines started on it
            // still run.
            enabled = false;
        }

        public void QueueBundleInfo(LoadBundleInfo info, bool isSetMaterial)
        {
            _bundleName = info.name;
            _category = info.category;
            _version = info.version;

            _isSetMaterial = isSetMaterial;
            _assetManager = Core.Presenter.Get<ResourceManager>().BundleManager;
            
            _SetURL(_category.ToString(), _bundleName);
        }

        /// <summary>
        /// Builds the patch URL, then the category, "/", the bundle name and the extension;
        /// category NONE with bundle name ui gives the patch URL followed by NONE/ui.usf.
        /// LoadBundle builds the same string to test the cache, so the two must stay identical.
        /// </summary>
        private void _SetURL(string category, string bundlename)
        {
            _bundleURL.Remove(0, _bundleURL.Length);
            _bundleURL.Append(Core.Presenter.Get<ResourceManager>().GetPATCHURL());
            _bundleURL.Append(category);
            _bundleURL.Append("/");
            _bundleURL.Append(bundlename);
            _bundleURL.Append(extension);
        }

        public IEnumerator PreCaching(LoadBundleInfo info, DownloadUI ui, float downRate, float curTotlaDownloadSize)
        {
            while (false == Caching.ready)
            {
                yield return null;
            }

            _SetURL(info.category.ToString(), info.name);

            bool isVersionCached = Caching.IsVersionCached(_bundleURL.ToString(), info.version);

            if (false == isVersionCached)
            {
                WWW www = WWW.LoadFromCacheOrDownload(_bundleURL.ToString(), info.version);

                while (false == www.isDone && www.error == null)
                {
                    // 다운로드 취소
                    if (LoadBundle.downloadInterrupted == true)
                    {
                        break;
                    }

                    // The gauge is in percent: with 40 already done, a downRate of 0.25 and a
                    // progress of 0.5, it shows 40 + 0.5 × 100 × 0.25 = 52.5.
                    ui.SetDownloadGage(curTotlaDownloadSize + (www.progress * 100f * downRate));
                    yield return null;
                }

                if (true == www.isDone && www.error == null && false == LoadBundle.downloadInterrupted)
                {
                    yield return www;

                    if (www.assetBundle != null)
                    {
                        // Unload(false) drops the loaded bundle and keeps the downloaded copy in
                        // the cache for DownloadAsset to read later.
                        www.assetBundle.Unload(false);
                    }
                }
                else
                {
                    // An error and a cancel both raise the flag, which PatchAssetBundles reads
                    // after the two-second wait to retry this bundle.
                    LoadBundle.downloadInterrupted = true;

                    yield return new WaitForSeconds(2f);
                }
            }
        }
        

        // 이건 비동기 방식
        public IEnumerator DownloadAsset()
        {
            while (false == Caching.ready)
            {
                yield return null;
            }

            // The bundle must already be registered, which LoadBundle.Initialize does, and it must
            // be queued with QueueBundleInfo; a container that already holds a bundle is left as
            // it is.
            AssetBundleContainer bc = _assetManager.GetAssetBundle(_bundleName);

            if (bc.AssetBundle == null)
            {
                using (WWW www = WWW.LoadFromCacheOrDownload(_bundleURL.ToString(), _version))
                {
                    yield return www;

                    // On an error the container stays empty, so its Get calls return null.
                    if (www.error == null)
                    {
                        bc.AssetBundle = www.assetBundle;
                    }
                }
            }
        }

        private void _SetMaterial(AssetBundle bundle)
        {
            Object[] materials = bundle.LoadAllAssets(typeof(Material));

            for (int i = 0; i < materials.Length; ++i)
            {
                string shaderName = ((Material)materials[i]).shader.name;
                var shader = Shader.Find(shaderName);

                if (null != shader)
                {
                    ((Material)materials[i]).shader = shader;
                }
            }
        }
    }

}
