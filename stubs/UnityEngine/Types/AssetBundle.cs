// Stand-in for UnityEngine.AssetBundle (Unity engine): a bundle is the list of the asset paths it holds, one a line
// ("Assets/Resources/Loads/UI/Lobby/LobbyUI.prefab"); an asset it holds loads by its name or path as the blank
// placeholder Resources gives for that path (the art is missing).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly string[] _assetNames;

        internal AssetBundle(string text)
        {
            _assetNames = text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        public Object mainAsset
        {
            get { return null; }
        }

        public bool Contains(string name)
        {
            return _Find(name) != null;
        }

        public string[] GetAllAssetNames()
        {
            return _assetNames.ToArray();
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            string path = _Find(name);
            if (path == null)
            {
                return null;
            }
            int start = path.IndexOf("Resources/", StringComparison.Ordinal);
            path = path.Substring(start < 0 ? 0 : start + "Resources/".Length);
            return Resources.Load(path.Substring(0, path.Length - Path.GetExtension(path).Length), type);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object[] LoadAllAssets()
        {
            return Array.Empty<Object>();
        }

        public Object[] LoadAllAssets(Type type)
        {
            return Array.Empty<Object>();
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return Array.Empty<T>();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }

        // The held path matching a full path or a bare asset name, ignoring case as Unity does.
        private string _Find(string name)
        {
            return _assetNames.FirstOrDefault(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileNameWithoutExtension(p), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
