/*
 * Builds the bundle list from the loaded control-file data, registers an empty container for each
 * bundle, works out which bundles still need downloading, and runs the downloads and loads through
 * an ImportAssetBundles component on the same GameObject. _SetAllBundleInfo walks the category
 * dependency lists and the scene link chains and adds each bundle name once. CalculateDownloadSize
 * keeps the bundles whose version is not cached. PatchAssetBundles precaches them one by one with
 * progress weighted by size, and LoadAssetBundle loads one bundle into its container. The static
 * downloadInterrupted flag is shared with ImportAssetBundles to signal a failed or cancelled
 * download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    public class LoadBundleInfo
    {
        public string name = null;
        public ResourceManager.ResourceCategory category;
        public int version = 0;
        public int size;
    }

    public class LoadBundle : Presenter
    {
        public static bool downloadInterrupted = false;

        public int DownloadSize { get; private set; }
        public List<LoadBundleInfo> DownloadBundleInfo { get; private set; }

        private ImportAssetBundles _importer;
        /// <summary>
        /// _bundleList keeps the order in which bundles were found, and _cache gives lookup by name
        /// over the same entries; _ParsingBundleInfo always adds to both together.
        /// </summary>
        private List<LoadBundleInfo> _bundleList = new List<LoadBundleInfo>();
        private Dictionary<string, LoadBundleInfo> _cache = new Dictionary<string, LoadBundleInfo>();
        
        protected override void Awake()
        {
            base.Awake();
            _importer = gameObject.AddComponent<ImportAssetBundles>();

            DownloadSize = 0;
            DownloadBundleInfo = new List<LoadBundleInfo>();

            enabled = false;
            downloadInterrupted = false;
        }

        public void ClearDownloadInfo()
        {
            _bundleList.Clear();
            _cache.Clear();

            DownloadBundleInfo.Clear();
            DownloadSize = 0;
        }
       
        /// <summary>
        /// The LoadControlFile data must be read first. Names already in _cache are not parsed
        /// again, so ClearDownloadInfo is needed to rebuild the list from scratch, and every listed
        /// bundle is registered anew, which replaces its container with an empty one.
        /// </summary>
        public void Initialize(AssetBundleManager bundleManager)
        {
            _SetAllBundleInfo();

            for (int i = 0; i < _bundleList.Count; ++i)
            {
                AssetBundleContainer assetContainer = new AssetBundleContainer();
                assetContainer.BundleName = _bundleList[i].name;

                bundleManager.RegistBundle(_bundleList[i].name, assetContainer);
            }
        }

        public LoadBundleInfo GetInfo(string name)
        {
            LoadBundleInfo info = null;
            _cache.TryGetValue(name, out info);

            return info;
        }

        public void CalculateDownloadSize()
        {
            int calculateDownloadSize = 0;

            StringBuilder tempBuilder = new StringBuilder(256);
            
            for (int i = 0; i < _bundleList.Count; ++i)
            {
                // The totals add to the existing DownloadSize and list, so a second call without
                // ClearDownloadInfo counts the same bundles twice; a bundle with size zero is
                // never added, even when it is not cached.
                calculateDownloadSize = _BundleDownloadSize(_bundleList[i], ref tempBuilder);

                if (calculateDownloadSize > 0)
                {
                    DownloadSize += calculateDownloadSize;
                    DownloadBundleInfo.Add(_bundleList[i]);
                }
            }
        }

        // 다운 로드 대상이면 사이즈를 반환해주는 함수
        private int _BundleDownloadSize(LoadBundleInfo info, ref StringBuilder url)
        {
            url.Remove(0, url.Length);
            url.Append(Core.Presenter.Get<ResourceManager>().GetPATCHURL());
            url.Append(info.category.ToString());
            url.Append("/");
            url.Append(info.name);
            url.Append(ImportAssetBundles.extension);

            if (Caching.IsVersionCached(url.ToString(), info.version))
            {
                return 0;
            }

            return info.size;
        }

        private bool _ParsingBundleInfo(string bundleName)
        {
            if (_cache.ContainsKey(bundleName))
            {
                return false;
            }

            VersionInfo dataVersions;
            LoadControlFile.BundleVersions.TryGetValue(bundleName, out dataVersions);
            // bundle dependencies 중 bundle 버전 정보가 제대로 입력되지 않아 Null인 경우 부팅이 되지 않아 파싱하지 않는 조건 추가.
            // 버전 정보가 제대로 입력되어 있지 않다면 에디터에서 error 처리를 할 수 있지만 막지 않았음.
            if (dataVersions == null)
            {
                return false;
            }

            ResourceManager.ResourceCategory category = ResourceManager.ResourceCategory.NONE;

            // Enum.IsDefined on a string matches member names exactly, so an unknown category
            // string leaves the bundle as NONE instead of reaching Enum.Parse.
            if (Enum.IsDefined(typeof(ResourceManager.ResourceCategory), dataVersions.category))
            {
                category = (ResourceManager.ResourceCategory)Enum.Parse(typeof(ResourceManager.ResourceCategory), dataVersions.category);
            }

            LoadBundleInfo info = new LoadBundleInfo();
            info.name = bundleName;
            info.category = category;
            info.version = dataVersions.version;
            info.size = dataVersions.size;

            _bundleList.Add(info);
            _cache.Add(bundleName, info);
            
            return true;
        }

        private void _ParsingSceneInfo(string start, string end)
        {
            LinkInfo linkInfo;
            LoadControlFile.BundleLinkInfo.TryGetValue(start, out linkInfo);

            // Follows the next links from start until it reaches end or an empty next, parsing
            // each bundle on the way: with A→B→C and end C, bundles A, B and C are parsed. Every
            // name before end needs an entry in BundleLinkInfo.
            _ParsingBundleInfo(start);

            if (start.CompareTo(end) != 0 && linkInfo.next != string.Empty)
            {
                _ParsingSceneInfo(linkInfo.next, end);
            }
        }

        public IEnumerator PatchAssetBundles(DownloadUI ui)
        {
            // DownloadSize is positive whenever this list has entries, because only sizes above
            // zero are added, so the divisions below never divide by zero.
            if (DownloadBundleInfo.Count == 0)
            {
                yield break;
            }

            // 다운 로드 진행된 %
            float unit = 100f / DownloadBundleInfo.Count;
            float progress = 0;

            int iCount = 1;

            int i = 0;
            while (i < DownloadBundleInfo.Count)
            {
                // downRate is this bundle's share of the total: sizes 30 and 70 give 0.3 and 0.7,
                // so the gauge runs from 0 to 30 and then from 30 to 100.
                yield return StartCoroutine(_importer.PreCaching(DownloadBundleInfo[i], ui, ((float)DownloadBundleInfo[i].size / DownloadSize), progress));

                if (true == downloadInterrupted)
                {
                    // 다운로드중 다운로드 취소 시 해당 번들 부터 다시 다운로드! 
                    downloadInterrupted = false;
                    // i is not advanced, so the same bundle is tried again with no limit on
                    // attempts, after the two-second pause that PreCaching adds on each failure.
                    continue;
                }

                unit = ((float)DownloadBundleInfo[i].size / DownloadSize);
                unit *= 100f;
                progress += unit;
                ++i;
                iCount++;
            }

            // DownloadSize is not reset here; ClearDownloadInfo does that.
            DownloadBundleInfo.Clear();
        }

        public IEnumerator LoadAssetBundle(string contentsname, bool isSetMaterial)
        {
            LoadBundleInfo info;

            // Names that Initialize did not gather are ignored, and the coroutine ends at once.
            if (_cache.TryGetValue(contentsname, out info))
            {
                _importer.QueueBundleInfo(info, isSetMaterial);
                yield return StartCoroutine(_importer.DownloadAsset());
            }
        }

        private void _SetAllBundleInfo()
        {
            // Categories are taken by index 0 to 12 and used by their ToString names as keys into
            // BundleDependencies; a missing key leaves the array null, and that category is
            // skipped.
            for (int categoryIndex = 0; categoryIndex < 13; ++categoryIndex)
            {
                ResourceManager.ResourceCategory category = (ResourceManager.ResourceCategory)categoryIndex;
                string[] dataDependencies;
                LoadControlFile.BundleDependencies.TryGetValue(category.ToString(), out dataDependencies);
                if (dataDependencies != null)
                {
                    for (int i = 0; i < dataDependencies.Length; ++i)
                    {
                        string bundlename = dataDependencies[i];
                        _ParsingBundleInfo(bundlename);
                    }
                }
            }

            // After the dependencies, each scene adds its link chain and then the scene bundle
            // itself; names seen earlier keep their first position.
            foreach (var sceneInfo in LoadControlFile.BundleSceneInfo)
            {
                _ParsingSceneInfo(sceneInfo.Value.start, sceneInfo.Value.end);
                _ParsingBundleInfo(sceneInfo.Key);
            }
        }
    }
}
