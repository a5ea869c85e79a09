// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): a load destroys the scene's objects at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Queues a scene name, and when ApplyPendingLoad runs it destroys the root objects not kept by
    /// DontDestroyOnLoad and then raises sceneLoaded; a scene carries no content of its own.
    /// </summary>
    public static class SceneManager
    {
        private static Scene s_activeScene = new Scene("");
        private static string s_pendingScene;
        private static AsyncOperation s_pendingOperation;

        // Fired after a load; the host adds the objects that the new scene file holds.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_activeScene;
        }

        // Before the first frame the load takes effect at once (the way to name the first scene).
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// The mode argument is ignored and every load acts as Single, so an Additive load still
        /// destroys the current scene, unlike Unity.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_pendingScene = sceneName;
            if (!PlayerLoop.InFrame && Time.frameCount == 0)
            {
                ApplyPendingLoad();
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            if (s_pendingScene == null)
            {
                return new AsyncOperation { _isDone = true };
            }
            s_pendingOperation = s_pendingOperation ?? new AsyncOperation();
            return s_pendingOperation;
        }

        internal static void ApplyPendingLoad()
        {
            if (s_pendingScene == null)
            {
                return;
            }
            string sceneName = s_pendingScene;
            AsyncOperation operation = s_pendingOperation;
            s_pendingScene = null;
            s_pendingOperation = null;
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (go.transform.parent == null && !go._dontDestroyOnLoad)
                {
                    PlayerLoop.DestroyNow(go);
                }
            }
            s_activeScene = new Scene(sceneName);
            if (operation != null)
            {
                operation._isDone = true;
            }
            sceneLoaded?.Invoke(s_activeScene, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            s_activeScene = new Scene("");
            s_pendingScene = null;
            s_pendingOperation = null;
            sceneLoaded = null;
        }
    }

    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name
        {
            get { return _name; }
        }

        public bool isLoaded
        {
            get { return !string.IsNullOrEmpty(_name); }
        }

        public bool IsValid()
        {
            return _name != null;
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }
}
