// Stand-in for UnityEngine.Caching (Unity engine): the asset bundle cache, a folder UnityCache in persistentDataPath
// (as on an Android device) holding each downloaded bundle under its address and version.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }

        public static bool IsVersionCached(string url, int version)
        {
            return File.Exists(PathOf(url, version));
        }

        public static bool ClearCache()
        {
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
            return true;
        }

        private static string Root
        {
            get { return Application.persistentDataPath + "/UnityCache"; }
        }

        // The cache file of a bundle address and version: UnityCache/<host><path>.<version>.
        internal static string PathOf(string url, int version)
        {
            Uri uri = new Uri(url);
            return Root + "/" + uri.Host + uri.AbsolutePath + "." + version;
        }
    }
}
