// Stand-in for UnityEngine.Caching (Unity engine): the asset bundle cache is always ready and holds nothing.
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
            return false;
        }

        public static bool ClearCache()
        {
            return true;
        }
    }
}
