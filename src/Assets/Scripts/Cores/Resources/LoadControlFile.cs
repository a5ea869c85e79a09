/*
 * Loads eight JSON control files that describe the bundles (versions, contents, scriptables,
 * shader names, dependencies, link chains, scene ranges and model dependencies) and exposes each
 * one as a typed static dictionary. ReadFileSteam reads them synchronously from disk, and ReadWWW
 * reads them with WWW inside a coroutine. Both build fresh AssetBundleControlFile objects into the
 * shared static array and fill each from its file's text. The static properties index into that
 * array, so the slots are null until one reader has run, and each property's index must match the
 * slot the readers fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    /// <summary>
    /// Per-bundle entry: the cache version number, the category name that LoadBundle parses into
    /// ResourceCategory, and the download size used to weight progress.
    /// </summary>
    public class VersionInfo
    {
        public int version;
        public string category;
        public int size;
    }

    /// <summary>
    /// One node of a bundle chain; LoadBundle follows next, and an empty string ends the chain.
    /// </summary>
    public class LinkInfo
    {
        public string prev = string.Empty;
        public string next = string.Empty;
    }

    /// <summary>
    /// First and last bundle names of a scene's chain in BundleLinkInfo.
    /// </summary>
    public class SceneInfo
    {
        public string start = string.Empty;
        public string end = string.Empty;
    }

    public class LoadControlFile : Presenter
    {
        public static readonly string versionFileName           = "usf_versions.abr";
        public static readonly string contentsFileName          = "usf_contents.abr";
        public static readonly string scriptableFileName        = "usf_scriptables.abr";
        public static readonly string shaderNamesFileName       = "usf_shaders.abr";
        public static readonly string dependenciesFileName      = "usf_dependencies.abr";
        public static readonly string linkInfoFileName          = "usf_linkinfo.abr";
        public static readonly string sceneInfoFileName         = "usf_sceneinfo.abr";
        public static readonly string modelDependenciesFileName = "usf_modelDependencies.abr";

        private static IControlFile[] _controlFile = new IControlFile[8];

        /// <summary>
        /// GetEnumerator returns the backing dictionary itself, so this cast yields the live data;
        /// a slot that is still null throws NullReferenceException.
        /// </summary>
        public static Dictionary<string, VersionInfo> BundleVersions
        { get { return _controlFile[0].GetEnumerator() as Dictionary<string, VersionInfo>; } }

        public static Dictionary<string, string[]> BundleContents
        { get { return _controlFile[1].GetEnumerator() as Dictionary<string, string[]>; } }

        public static Dictionary<string, string[]> BundleScriptables
        { get { return _controlFile[2].GetEnumerator() as Dictionary<string, string[]>; } }

        public static Dictionary<string, Dictionary<string, string>> BundleShaderNames
        { get { return _controlFile[3].GetEnumerator() as Dictionary<string, Dictionary<string, string>>; } }

        public static Dictionary<string, string[]> BundleDependencies
        { get { return _controlFile[4].GetEnumerator() as Dictionary<string, string[]>; } }
        
        public static Dictionary<string, LinkInfo> BundleLinkInfo
        { get { return _controlFile[5].GetEnumerator() as Dictionary<string, LinkInfo>; } }

        public static Dictionary<string, SceneInfo> BundleSceneInfo
        { get { return _controlFile[6].GetEnumerator() as Dictionary<string, SceneInfo>; } }

        public static Dictionary<string, string[]> BundleModelDependencies
        { get { return _controlFile[7].GetEnumerator() as Dictionary<string, string[]>; } }

        protected override void Awake()
        {
            base.Awake();
            enabled = false;
        }

        // Unity Editor 로 개발 시 (www 방식으로는 실행되지 않아 File 처리로 한번에 처리 하기 위해 호출 )
        public static IControlFile[] ReadFileSteam(string path)
        {
            _controlFile[0] = new AssetBundleControlFile<VersionInfo>(versionFileName);
            _controlFile[1] = new AssetBundleControlFile<string[]>(contentsFileName);
            _controlFile[2] = new AssetBundleControlFile<string[]>(scriptableFileName);
            _controlFile[3] = new AssetBundleControlFile<Dictionary<string, string>>(shaderNamesFileName);
            _controlFile[4] = new AssetBundleControlFile<string[]>(dependenciesFileName);
            _controlFile[5] = new AssetBundleControlFile<LinkInfo>(linkInfoFileName);
            _controlFile[6] = new AssetBundleControlFile<SceneInfo>(sceneInfoFileName);
            _controlFile[7] = new AssetBundleControlFile<string[]>(modelDependenciesFileName);
            

            StreamImportControlFile importer = new StreamImportControlFile();

            foreach (IControlFile file in _controlFile)
            {
                // The file name is appended to path directly, so path must end with a separator.
                importer.Load(path + file.GetFileName());

                // 사이즈가 0인 경우!
                if (null == importer.Text || importer.Text.Length == 0)
                    continue;

                file.ReadFile(importer.Text);
            }

            // Returns the static array itself, not a copy.
            return _controlFile;
        }


        /// <summary>
        /// Creates a host object for the WWW loader that is never destroyed. An empty response is
        /// skipped, as in the stream path.
        /// </summary>
        public IEnumerator ReadWWW(string path)
        {
            _controlFile[0] = new AssetBundleControlFile<VersionInfo>(versionFileName);
            _controlFile[1] = new AssetBundleControlFile<string[]>(contentsFileName);
            _controlFile[2] = new AssetBundleControlFile<string[]>(scriptableFileName);
            _controlFile[3] = new AssetBundleControlFile<Dictionary<string, string>>(shaderNamesFileName);
            _controlFile[4] = new AssetBundleControlFile<string[]>(dependenciesFileName);
            _controlFile[5] = new AssetBundleControlFile<LinkInfo>(linkInfoFileName);
            _controlFile[6] = new AssetBundleControlFile<SceneInfo>(sceneInfoFileName);
            _controlFile[7] = new AssetBundleControlFile<string[]>(modelDependenciesFileName);

            GameObject go = new GameObject();
            WWWImportControlFile importer = go.AddComponent<WWWImportControlFile>();

            foreach (IControlFile file in _controlFile)
            {
                
                // The files load one after another, and importer.Text holds only the current
                // file's response.
                yield return StartCoroutine(importer.Load(path + file.GetFileName()));

                // 사이즈가 0인 경우!
                if (null == importer.Text || importer.Text.Length == 0)
                    continue;

                file.ReadFile(importer.Text);             
            }
        }        
    }

    public class AssetBundleControlFile<T> : IControlFile
    {
        private readonly string _fileName = string.Empty;
        private Dictionary<string, T> _fildData = new Dictionary<string, T>();

        public AssetBundleControlFile(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// This returns the dictionary itself, which LoadControlFile casts back to
        /// Dictionary&lt;string, T&gt;.
        /// </summary>
        public System.Collections.IEnumerable GetEnumerator()
        {
            return _fildData;
        }

        public string GetFileName()
        {
            return _fileName;
        }

        public void ReadFile(string text)
        {
            // The old dictionary is cleared before it is replaced, so any reference taken earlier
            // through GetEnumerator becomes empty rather than keeping old data. The text must be a
            // JSON object whose values deserialize to T.
            _fildData.Clear();
            _fildData = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, T>>(text);
        }

        public object GetFileData(string key)
        {
            T data;
            _fildData.TryGetValue(key, out data);
            // A missing key returns default(T), which is null for the reference types used here.
            return data;
        }
    }
}
