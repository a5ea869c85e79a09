/*
 * Loads and tracks game assets from Unity asset bundles or from Resources, and holds debug
 * switches for parts of the running game. Initialize must run first: it waits for Unity's cache,
 * reads the control file from the patch URL and sizes the pending download, and PatchAssetBundles
 * then downloads. The load methods expand a bundle name through LoadControlFile's dependency
 * tables and load each missing bundle. Bundles that are not resident are recorded in
 * _volatileBundle so CleanupUnused can destroy them between scenes. Get builds a path in a shared
 * StringBuilder and fetches the asset from Resources or a loaded bundle, while pooled instances go
 * through GameObjectPoolManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Cores.Sounds;

namespace Assets.Scripts.Cores.Resources
{
	public class ResourceManager : Presenter , IDestroyer 
	{
		/// <summary>
		/// The integer values from Shaders (0) through Sounds (11) index _categoryPath.
		/// UnityResource is never used as an index because _MakePath skips the category folder for
		/// it.
		/// </summary>
		public enum ResourceCategory
		{
			NONE = -1,
			Shaders,
			ModelShareds,
			
			Scripts,

			Maps,
			MapShareds,
			Characters,
			Weapons,

			UI,
			Effects,
			Scenes,
			Skills,
			
			Sounds,
            UnityResource,
            CategoryCount,
		}

		[Serializable]
		public enum EToggleEnable : int
		{
			Level,
			Monsters,
			Skill,
			PostEffect,
			GameUI,
			Sound,
			Vibration,
		}

		/// <summary>
		/// Each value's integer is also the index into PATCH_URLs and VERSION_SERVER_URLs, so both
		/// arrays must keep one entry per value in this order.
		/// </summary>
		public enum PATCHType : int
		{
			Develop,
			Release,
			FinalRelease,
			LocalURL,
			LocalURLEditor,
			DeviceTest,
		}

		public PATCHType PATCH_TYPE = PATCHType.LocalURLEditor;

		static string[] PATCH_URLs = {
			"http://patch.example/sfp/Test181017/android_pico/",
			"http://patch.example/sfp/Test181017/android_pico/",
			"http://patch.example/sfp/Test181017/android_pico/",
			"http://patch.example/sfp/Test181017/android_pico/",
			" ",
			"http://patch.example/localtest/usf/android/",
		};

		static string[] VERSION_SERVER_URLs =
		{
			"http://version.example/",
			"http://version.example/",
			"http://version.example/",
			"http://version.example/",
			"http://version.example/",
			"http://version.example/",
		};

		static string _seperator = "/";

		private string FTT_VERSION_SERVER_URL = string.Empty;
		private string FTT_PATCH_SERVER_URL = string.Empty;
		
		public bool UseAssetBundle;
		public bool ShowMyPlayerStatus = false;
		
		private bool	bRecvVersionSvrURL	= false;
		private bool	bRecvPatchSvrURL	= false;
		
		public void SetFTT_ServerURLs ( bool bRecvVS, string versionSvr, bool bRecvPS, string patchSvr )
		{
			bRecvVersionSvrURL	= bRecvVS;
			FTT_VERSION_SERVER_URL = versionSvr;
			
			bRecvPatchSvrURL	= bRecvPS;
			FTT_PATCH_SERVER_URL = patchSvr;
		}

		/// <summary>
		/// Holds one folder per category, indexed by the category's integer value, so the order
		/// must match ResourceCategory from Shaders to Sounds.
		/// </summary>
		private static readonly string[] _categoryPath = 
        {
            "Shaders/", 
			"ModelShareds/",
			"Scripts/",
			"Maps/",
            "MapShareds/",
            "Characters/",
			"Weapons/",
            "UI/",
			"Effects/",
			"Scenes/",
			"Skills/",
			"Sounds/"
		};

        private readonly string _prefixPath;
        private readonly string[] _extension = new []{".prefab", ".asset"};

        private System.Text.StringBuilder _finalPath;
        private LoadControlFile _loadControlFile;
        private GameObjectPoolManager _poolManager;
        private AssetBundleManager _bundleManager;
		private LoadBundle _loadBundle;

		public AssetBundleManager BundleManager{ get{ return _bundleManager; } }
		public int DownloadSize { get { return _loadBundle.DownloadSize; } }

		/// <summary>
		/// Names of loaded bundles outside the resident set; CleanupUnused destroys them and
		/// empties the set.
		/// </summary>
		HashSet<string> _volatileBundle = new HashSet<string>();

		/// <summary>
		/// Must equal the seven EToggleEnable members, because ToggleEnableFlags is indexed by
		/// their integer values.
		/// </summary>
		public const int ToggleEnableCount = 7;

		/// <summary>
		/// LocalURL and LocalURLEditor build a path inside streaming assets or beside the project
		/// folder. Every other type reads PATCH_URLs at its integer value, so DeviceTest (5) takes
		/// the sixth entry.
		/// </summary>
		public string GetPATCHURL()
		{
			bool isNeedLogin = false;

			if ( bRecvPatchSvrURL && isNeedLogin )
			{
				return FTT_PATCH_SERVER_URL;
			}
			else
			{
				if ( PATCH_TYPE == PATCHType.LocalURL )
				{
					return Application.streamingAssetsPath + "/AssetBundles/android/";
				}
				else if ( PATCH_TYPE == PATCHType.LocalURLEditor )
				{
					return "file://" + Application.dataPath + "/../AssetBundles/android/";
				}
				return PATCH_URLs[(int)PATCH_TYPE];
			}
		}

		public string GetVersionServerURL()
		{
			bool isNeedLogin = false;

			if ( bRecvVersionSvrURL && isNeedLogin )
			{
				return FTT_VERSION_SERVER_URL;
			}

			return VERSION_SERVER_URLs[(int)PATCH_TYPE];
		}

        /// <summary>
        /// Takes the sibling LoadControlFile and LoadBundle components and creates the pool
        /// manager, the bundle manager and a 512-character path buffer. It then disables the
        /// component, so Unity stops calling its per-frame methods.
        /// </summary>
        protected override void Awake()
        {
            _loadControlFile = GetComponent<LoadControlFile>();
			_loadBundle = GetComponent<LoadBundle>();
            _poolManager = new GameObjectPoolManager();
            _bundleManager = new AssetBundleManager();
            _finalPath = new System.Text.StringBuilder(512);
            enabled = false;
        }
        /// <summary>
        /// Waits until Unity's caching system is ready, reads the control file from GetPATCHURL,
        /// and lets LoadBundle compute DownloadSize against the bundle manager.
        /// </summary>
        public IEnumerator Initialize()
        {
            while (!Caching.ready)
                yield return null;

            string path = GetPATCHURL();
            
            yield return StartCoroutine(_loadControlFile.ReadWWW(path));
            _loadBundle.Initialize(_bundleManager);
			_loadBundle.CalculateDownloadSize();
			// When the plugin flag asks for it and more than 320,000,000 is pending, the cache is
			// wiped and the download info is rebuilt, so DownloadSize is recomputed against the
			// empty cache.
			if(PluginManager.IsCacheCleanAndDownBundles == true && _loadBundle.DownloadSize > 320000000)
			{
				UnityEngine.Caching.ClearCache ();
				
				_loadBundle.ClearDownloadInfo();
				_loadBundle.Initialize(_bundleManager);
				_loadBundle.CalculateDownloadSize();
			}
        }
        public IEnumerator PatchAssetBundles(DownloadUI ui)
        {
        	yield return StartCoroutine ( _loadBundle.PatchAssetBundles(ui) );
        }
        public void Destroy()
        {
            _poolManager.DestroyAll();
            _bundleManager.DestroyAll();
        }
		/// <summary>
		/// Destroys every pooled object and every volatile bundle but leaves resident bundles
		/// loaded. The final yield lets callers run it through StartCoroutine.
		/// </summary>
		public IEnumerator CleanupUnused()
		{
			_poolManager.DestroyAll();

			foreach (string name in _volatileBundle)
			{
				_bundleManager.DestroyAssetBundle(name);
			}
			_volatileBundle.Clear();
			yield return null;

		}
        /// <summary>
        /// For a bundle listed in BundleSceneInfo, collects all MapShareds dependencies and each
        /// scene along the link chain. It then adds the bundle itself with its dependencies.
        /// </summary>
        public IEnumerator LoadSceneBundle(string bundlename)
        {
			var loadBundlenames = new HashSet<string>();
			if (LoadControlFile.BundleSceneInfo.ContainsKey(bundlename) == true)
			{
				string[] sharedScenes = null;
				if(LoadControlFile.BundleDependencies.TryGetValue(ResourceCategory.MapShareds.ToString(), out sharedScenes))
				{
					for (int i = 0; i != sharedScenes.Length; ++i)
					{
						_CollectDependencyBundle(sharedScenes[i], ref loadBundlenames);
					}
				}
				SceneInfo sceneInfo;
				if (LoadControlFile.BundleSceneInfo.TryGetValue (bundlename, out sceneInfo ) == true)
				{
					string sceneName = sceneInfo.start;
					// The chain is followed only while the current name is a key in
					// BundleLinkInfo, so the last name is not collected. For example, start A
					// linking to B, with B absent, collects A but not B.
					while(LoadControlFile.BundleLinkInfo.ContainsKey(sceneName) == true)
					{
						_CollectDependencyBundle(sceneName, ref loadBundlenames);
						LinkInfo linkInfo;
						if (LoadControlFile.BundleLinkInfo.TryGetValue (sceneName, out linkInfo ) == true)
						{
							sceneName = linkInfo.next;
						}
						else
						{
							sceneName = string.Empty;
						}
					}
				}
			}
			_CollectDependencyBundle(bundlename, ref loadBundlenames);

			AssetBundleContainer container = null;
			foreach(string name in loadBundlenames)
			{
				container = _bundleManager.GetAssetBundle(name);
				// A name with no container is skipped here instead of being passed to
				// _LoadAssetBundle, so only known containers whose bundle is not yet loaded are
				// loaded.
				if (container == null) {
					continue;
				}
				if (container.AssetBundle != null) {
					continue;
				}

				yield return StartCoroutine (_LoadAssetBundle (name));
			}
        }
		/// <summary>
		/// Returns at once for an empty name or an already loaded bundle. Otherwise it loads the
		/// bundle and each dependency that is not yet loaded, one coroutine after another.
		/// </summary>
		public IEnumerator LoadAssetBundle(string bundlename)
		{
			if(bundlename == null || bundlename.Length == 0)
				yield break;

			var container = _bundleManager.GetAssetBundle(bundlename);
			if (container != null && (container.AssetBundle != null))
			{
				yield break;
			}

			var bundlenames = new HashSet<string>();
			_CollectDependencyBundle(bundlename, ref bundlenames);

			foreach(string name in bundlenames)
			{
				container = _bundleManager.GetAssetBundle(name);
				if (container != null && (container.AssetBundle != null))
				{
					continue;
				}

				yield return StartCoroutine (_LoadAssetBundle (name));
			}

		}
		/// <summary>
		/// Adds the bundle plus everything BundleModelDependencies lists for it, recursively. The
		/// HashSet drops names reached by more than one path, so A needing B and C, both needing D,
		/// yields A, B, C and D once each.
		/// </summary>
		private void _CollectDependencyBundle(string bundlename, ref HashSet<string> bundlenames)
		{
			if(bundlename == null || bundlename.Length == 0)
				return;
			
			if(LoadControlFile.BundleModelDependencies.ContainsKey(bundlename) == true)
			{
                string[] bundlenames2;
                LoadControlFile.BundleModelDependencies.TryGetValue(bundlename, out bundlenames2);
                for (int i = 0; i < bundlenames2.Length; i++)
					_CollectDependencyBundle(bundlenames2[i], ref bundlenames);
			}
			bundlenames.Add(bundlename);
		}

        /// <summary>
        /// Unknown bundles are ignored. Scripts and UI bundles load without the material step, and
        /// other categories load with it.
        /// </summary>
        IEnumerator _LoadAssetBundle(string bundlename)
        {
        	LoadBundleInfo info = _loadBundle.GetInfo(bundlename);
        	if (info == null) {
				yield break;
			}

			bool isSetMaterial = (info.category != ResourceCategory.Scripts && info.category != ResourceCategory.UI);
			yield return StartCoroutine(_loadBundle.LoadAssetBundle(bundlename, isSetMaterial));
			
			if (!_IsResidentAssetBundle ( info.category, bundlename))
			{
				if(!_volatileBundle.Contains(bundlename))
					_volatileBundle.Add(bundlename);
			}
        }
        /// <summary>
        /// Bundles in the Scripts, Shaders, ModelShareds, Sounds and Effects categories, and the
        /// bundle named Lobby or Lobby.usf, survive CleanupUnused.
        /// </summary>
        private bool _IsResidentAssetBundle(ResourceCategory category, string name)
        {
            if (category == ResourceCategory.Scripts || category == ResourceCategory.Shaders || category == ResourceCategory.ModelShareds || category == ResourceCategory.Sounds || category == ResourceCategory.Effects)
                return true;

			if( name == "Lobby" || name == "Lobby.usf")
                return true;

            return false;
        }
				
		/// <summary>
		/// Returns null for a null prefabName. With UseAssetBundle, the asset named prefabName is
		/// taken from the bundle named contentsName, or null if that bundle is unknown; otherwise
		/// Resources is read.
		/// </summary>
		public UnityEngine.Object Get(string contentsName, string prefabName, ResourceCategory category, Type castingType)
		{
			if(prefabName == null)
				return null;
			
			_MakePath(contentsName, prefabName, category);

            UnityEngine.Object obj = null;
            if (category == ResourceCategory.UnityResource)
            {
                obj = UnityEngine.Resources.Load(_finalPath.ToString(), castingType);
            }
            else if (UseAssetBundle)
            {
                AssetBundleContainer assetBundle = _bundleManager.GetAssetBundle(contentsName);
                if (assetBundle == null)
                {
                    return null;
                }

                obj = assetBundle.Get(prefabName, castingType);
            }
            else
            {
				Debug.Log("Loads/" + _finalPath + " On Load!");
				obj = UnityEngine.Resources.Load("Loads/" + _finalPath, castingType);
			}

            return obj;
		}

		/// <summary>
		/// Rebuilds the shared buffer from the prefix, category folder, contentsName plus a slash,
		/// then prefabName, skipping null parts. For Hero, Body and Characters the tail is
		/// Characters/Hero/Body; for UnityResource with no contentsName it is just Body.
		/// </summary>
		private void _MakePath(string contentsName, string prefabName, ResourceCategory category)
		{
			_finalPath.Remove(0, _finalPath.Length);

            if (category != ResourceCategory.UnityResource)
            {
                _finalPath.Append(_prefixPath);
                _finalPath.Append(_categoryPath[(int)category]);
            }

            if (contentsName != null)
            {
                _finalPath.Append(contentsName);
                _finalPath.Append(_seperator);
            }

            if (prefabName != null)
            {
                _finalPath.Append(prefabName);
            }
		}

        public void RegistGameObjectPool(string contentsName, GameObject go, Transform parent = null, int allocInitCount = 8, int allocBlockCount = 1)
        {
            _poolManager.RegistGameObjectPool(contentsName, go, parent, allocInitCount, allocBlockCount);
        }
        public GameObject Spawn(string contentsName, Vector3 position, Quaternion rotation)
        {
            return _poolManager.Spawn(contentsName, position, rotation);
        }
        public void Despawn(string contentsName, GameObject go)
        {
            _poolManager.Despawn(contentsName, go);
        }

        /// <summary>
        /// Every flag is false until InitToggleEnable sets them all to true.
        /// </summary>
        private bool[] ToggleEnableFlags = new bool[ToggleEnableCount];

        public void InitToggleEnable()
        {
            IsToggleEnableStart = true;

            for(int i = 0; i < ToggleEnableCount; i++)
            {
                ToggleEnableFlags[i] = true;
            }
        }

        public bool IsToggleEnable(ResourceManager.EToggleEnable type)
        {
            return (ToggleEnableFlags[(int)type]);
        }

        /// <summary>
        /// Flips the flag first, then applies the new value to the matching objects or systems.
        /// Skill has no case here, so toggling it only changes its flag.
        /// </summary>
        public void ToggleEnableObject(ResourceManager.EToggleEnable type)
        {
            ToggleEnableFlags[((int)type)] = !(ToggleEnableFlags[((int)type)]);
            bool enable = ToggleEnableFlags[((int)type)];
            switch(type)
            {
                case ResourceManager.EToggleEnable.Level:

                    // The level root is searched under two names and then cached. A destroyed
                    // cached object compares equal to null in Unity, so it is searched again.
                    if(ToggleEnableObj_Level == null)
                    {
                        ToggleEnableObj_Level = GameObject.Find("Level_Object");
                        if(ToggleEnableObj_Level == null)
                        {
                            ToggleEnableObj_Level = GameObject.Find("LevelObject");
                        }
                    }

                    if(ToggleEnableObj_Level != null)
                    {
                        ToggleEnableObj_Level.SetActive(enable);
                    }
                    break;

                case ResourceManager.EToggleEnable.Monsters:

                    // With no current game info, only the flag changes.
                    if(GameEngine.instance.currentGameinfo != null)
                    {
                        GameActor[] gameActorList = GameEngine.instance.currentGameinfo.AllMonsters();
                        for(int i = 0; i < gameActorList.Length; i++)
                        {
                            gameActorList[i].gameObject.SetActive(enable);
                        }
                    }
                    break;

                case ResourceManager.EToggleEnable.PostEffect:

                    PostEffectOptionCheck postEffect = GameObject.FindObjectOfType<PostEffectOptionCheck>();

                    if(postEffect != null)
                    {
                        if(enable == true)
                        {
                            postEffect.OnEnable();
                        }
                        else
                        {
                            postEffect.OnDisable();
                        }
                    }
                    break;

                case ResourceManager.EToggleEnable.GameUI:
                
                    if(GameUIObj == null)
                    {
                        GameUIObj = GameObject.Find("GameUI(Clone)");
                    }

                    if(GameUIObj != null)
                    {
                        GameUIObj.SetActive(enable);
                    }
                    break;

                case ResourceManager.EToggleEnable.Sound:

                    Core.Presenter.Get<SoundManager>().OnEffectSound(enable);
                    Core.Presenter.Get<SoundManager>().OnBGMSound(enable);
                    break;

                case ResourceManager.EToggleEnable.Vibration:

                    if(enable == true)
                    {
                        SF_Vibration.instance.InitialVibration();
                    }
                    else
                    {
                        SF_Vibration.instance.DisableVibration();
                    }
                    break;
            }
        }

        private GameObject ToggleEnableObj_Level;
        private GameObject GameUIObj;
        [HideInInspector] public bool IsToggleEnableStart = false;

        public bool ShowActiveGUI = false;
	}
			
}
