// Stand-in for UnityEngine.Resources (Unity engine): text assets come from files, everything else is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads text assets from files in a Resources folder next to the app, and for any other path
    /// it builds a blank placeholder object, whereas Unity returns null when no asset exists at the
    /// path.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv" };
        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        private static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (s_registered.TryGetValue(path, out Object registered))
            {
                return Pick(registered, systemTypeInstance);
            }
            var key = (path, systemTypeInstance);
            if (s_loaded.TryGetValue(key, out Object loaded) && loaded != null)
            {
                return loaded;
            }
            loaded = LoadTextAsset(path, systemTypeInstance) ?? MakePlaceholder(path, systemTypeInstance);
            s_loaded[key] = loaded;
            return loaded;
        }

        /// <summary>
        /// Comes back already done and frees nothing, unlike Unity, which unloads unused assets
        /// over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { _isDone = true };
        }

        /// <summary>
        /// The body is empty, so nothing is unloaded, unlike Unity.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return PlayerLoop.FindObjects(type, true).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o);
        }

        internal static void Register(string path, Object asset)
        {
            s_registered[path] = asset;
        }

        internal static void Reset()
        {
            s_registered.Clear();
            s_loaded.Clear();
        }

        private static Object Pick(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        private static TextAsset LoadTextAsset(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string extension in s_textExtensions)
            {
                if (File.Exists(basePath + extension))
                {
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(basePath + extension));
                }
            }
            return null;
        }

        private static Object MakePlaceholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject prefab = PlayerLoop.CreatePrefab(name);
                if (PlayerLoop.PrefabMade != null)
                {
                    PlayerLoop.PrefabMade(path, prefab);
                }
                PlaceholderLookups.MarkTree(prefab);
                return prefab;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = PlayerLoop.CreatePrefab(name);
                Component component = type == typeof(Transform) ? prefab.transform : type.IsAbstract ? null : prefab.AddComponent(type);
                PlaceholderLookups.MarkTree(prefab);
                return component;
            }
            try
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
