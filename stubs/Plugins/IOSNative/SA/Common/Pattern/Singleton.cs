// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton (third-party plug-in).
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>
    /// One component of T per game: Instance finds it in the scene, or else puts it on a new
    /// game object that survives scene loads.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Object.FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject holder = new GameObject(typeof(T).FullName);
                        Object.DontDestroyOnLoad(holder);
                        _instance = holder.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
