// Stand-in for UnityEngine.AssetBundle (Unity engine): an empty bundle.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal AssetBundle()
        {
        }

        public Object mainAsset
        {
            get { return null; }
        }

        public bool Contains(string name)
        {
            return false;
        }

        public string[] GetAllAssetNames()
        {
            return Array.Empty<string>();
        }

        public Object LoadAsset(string name)
        {
            return null;
        }

        public Object LoadAsset(string name, Type type)
        {
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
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
    }
}
