// Stand-in runtime (not Unity API): the frame loop that the host and the tests drive, and the engine's object bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private const BindingFlags MethodFlags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_pendingStarts = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> s_pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<Type, Type[]> s_required = new Dictionary<Type, Type[]>();
        private static bool s_inFrame;

        public static bool InFrame
        {
            get { return s_inFrame; }
        }

        // Set by Application.Quit; the host stops its loop when it sees it.
        public static bool QuitRequested { get; internal set; }

        public static void RunFrame(float deltaTime)
        {
            s_inFrame = true;
            try
            {
                // What the host did between frames happened in the last frame's Update: its destroys and
                // scene load end that frame, so the objects they remove get no Update in this one.
                RunPendingDestroys();
                SceneManager.ApplyPendingLoad();
                Time.Advance(deltaTime);
                RunPendingStarts();
                RunFixedUpdates();
                CallOnBehaviours("Update");
                Coroutines.Resume(false);
                Invokes.Run();
                NavMeshAgent.Step(deltaTime);
                Animator.Step();
                CallOnBehaviours("LateUpdate");
                Event.current.Begin(Input.Key);
                // OnGUI runs once a frame here, after a single event is set up. Unity usually
                // calls it several times a frame: once for a layout event, once for a repaint
                // event, and once more for each input event.
                CallOnBehaviours("OnGUI");
                Coroutines.Resume(true);
                RunPendingDestroys();
                SceneManager.ApplyPendingLoad();
                s_behaviours.RemoveAll(b => b._destroyed);
                s_gameObjects.RemoveAll(g => g._destroyed);
            }
            finally
            {
                s_inFrame = false;
            }
        }

        public static void RunFrames(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame(deltaTime);
            }
        }

        // Calls a message (such as OnApplicationPause or OnApplicationQuit) on every live MonoBehaviour.
        public static void Broadcast(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (!behaviour._destroyed && behaviour.gameObject.IsLive)
                {
                    SendMessageTo(behaviour, methodName, value);
                }
            }
        }

        // A prefab asset: a GameObject outside the scene on which no lifecycle runs until it is instantiated.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        // Called with each placeholder prefab that Resources.Load makes, so that the host can give it
        // the scripts the real prefab holds.
        public static Action<string, GameObject> PrefabMade;

        // What Resources.Load(path) returns from now on, e.g. a prefab made with CreatePrefab and given its scripts.
        public static void RegisterResource(string path, Object asset)
        {
            Resources.Register(path, asset);
        }

        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (go.transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_pendingStarts.Clear();
            s_pendingDestroys.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Time.Reset();
            QuitRequested = false;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go._destroyed && !go.IsAsset)
                {
                    yield return go;
                }
            }
        }

        internal static List<Object> FindObjects(Type type, bool includeInactiveAndAssets)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (go._destroyed || (!includeInactiveAndAssets && (go.IsAsset || !go.activeInHierarchy)))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                }
                foreach (Component c in go._components)
                {
                    if (!c._destroyed && type.IsInstanceOfType(c))
                    {
                        result.Add(c);
                    }
                }
            }
            return result;
        }

        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                s_behaviours.Add(behaviour);
                if (!Cloner.Building && !Placeholders.Filling && (behaviour.gameObject.IsAsset || PlaceholderLookups.Answering))
                {
                    Placeholders.Fill(behaviour, behaviour.transform, 0);
                }
                if (!Cloner.Building && behaviour.gameObject.IsLive)
                {
                    AwakeAndEnable(behaviour);
                }
            }
        }

        internal static void Activate(GameObject root)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectActive(root, objects);
            foreach (GameObject go in objects)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour behaviour && !behaviour._destroyed && go.IsLive)
                    {
                        AwakeAndEnable(behaviour);
                    }
                }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectActive(root, objects);
            foreach (GameObject go in objects)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour behaviour && !behaviour._destroyed)
                    {
                        Coroutines.StopAll(behaviour);
                        if (behaviour._onEnableCalled)
                        {
                            behaviour._onEnableCalled = false;
                            CallMessage(behaviour, "OnDisable");
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (behaviour._destroyed || !behaviour.gameObject.IsLive)
            {
                return;
            }
            if (behaviour._enabled)
            {
                AwakeAndEnable(behaviour);
            }
            else if (behaviour._onEnableCalled)
            {
                behaviour._onEnableCalled = false;
                CallMessage(behaviour, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj._destroyPending && delay <= 0f)
            {
                return;
            }
            if (delay <= 0f)
            {
                obj._destroyPending = true;
            }
            s_pendingDestroys.Add(new KeyValuePair<Object, float>(obj, delay <= 0f ? float.MinValue : Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    Coroutines.StopAll(behaviour);
                    Invokes.Cancel(behaviour, null);
                    if (behaviour._onEnableCalled)
                    {
                        behaviour._onEnableCalled = false;
                        CallMessage(behaviour, "OnDisable");
                    }
                    if (behaviour._awakeCalled)
                    {
                        CallMessage(behaviour, "OnDestroy");
                    }
                }
                component._destroyed = true;
                component.gameObject._components.Remove(component);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.IsLive)
            {
                Deactivate(go);
            }
            List<GameObject> objects = new List<GameObject>();
            CollectAll(go, objects);
            foreach (GameObject member in objects)
            {
                foreach (Component c in member._components.ToArray())
                {
                    if (c is MonoBehaviour behaviour && !behaviour._destroyed)
                    {
                        Coroutines.StopAll(behaviour);
                        Invokes.Cancel(behaviour, null);
                        if (behaviour._awakeCalled)
                        {
                            CallMessage(behaviour, "OnDestroy");
                        }
                    }
                }
            }
            foreach (GameObject member in objects)
            {
                foreach (Component c in member._components)
                {
                    c._destroyed = true;
                }
                member._destroyed = true;
            }
            Transform parent = go.transform._parent;
            if (parent != null)
            {
                parent._children.Remove(go.transform);
            }
        }

        // The root (whose state the caller has just changed) and the descendants that are active themselves.
        private static void CollectActive(GameObject root, List<GameObject> result)
        {
            result.Add(root);
            foreach (Transform child in root.transform._children)
            {
                if (child.gameObject._activeSelf)
                {
                    CollectActive(child.gameObject, result);
                }
            }
        }

        private static void CollectAll(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.transform._children)
            {
                CollectAll(child.gameObject, result);
            }
        }

        private static void AwakeAndEnable(MonoBehaviour behaviour)
        {
            if (!behaviour._awakeCalled)
            {
                behaviour._awakeCalled = true;
                CallMessage(behaviour, "Awake");
            }
            if (behaviour._enabled && !behaviour._onEnableCalled && !behaviour._destroyed && behaviour.gameObject.IsLive)
            {
                behaviour._onEnableCalled = true;
                CallMessage(behaviour, "OnEnable");
                if (!behaviour._startCalled)
                {
                    s_pendingStarts.Add(behaviour);
                }
            }
        }

        private static void RunPendingStarts()
        {
            while (s_pendingStarts.Count > 0)
            {
                MonoBehaviour[] starting = s_pendingStarts.ToArray();
                s_pendingStarts.Clear();
                foreach (MonoBehaviour behaviour in starting)
                {
                    if (behaviour._startCalled || behaviour._destroyed || !behaviour._onEnableCalled)
                    {
                        continue;
                    }
                    behaviour._startCalled = true;
                    if (CallMessage(behaviour, "Start") is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
        }

        private static void RunFixedUpdates()
        {
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixedUpdate = true;
                try
                {
                    CallOnBehaviours("FixedUpdate");
                    Physics.SendTriggerMessages();
                }
                finally
                {
                    Time.s_inFixedUpdate = false;
                }
            }
        }

        private static void CallOnBehaviours(string methodName)
        {
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (behaviour._startCalled && behaviour._onEnableCalled && !behaviour._destroyed)
                {
                    MethodInfo method = FindMethod(behaviour.GetType(), methodName, 0);
                    if (method != null)
                    {
                        Call(behaviour, method, null);
                    }
                }
            }
        }

        private static void RunPendingDestroys()
        {
            float now = Time.time;
            List<Object> due = new List<Object>();
            s_pendingDestroys.RemoveAll(entry =>
            {
                if (entry.Value > now)
                {
                    return false;
                }
                due.Add(entry.Key);
                return true;
            });
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
        }

        internal static object CallMessage(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), methodName, 0);
            return method == null ? null : Call(behaviour, method, null);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour behaviour && !behaviour._destroyed)
                {
                    received |= SendMessageTo(behaviour, methodName, value);
                }
            }
            return received;
        }

        private static bool SendMessageTo(MonoBehaviour behaviour, string methodName, object value)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), methodName, value != null ? 1 : -1);
            if (method == null && value != null)
            {
                method = FindMethod(behaviour.GetType(), methodName, 0);
            }
            if (method == null)
            {
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                Type parameterType = parameters[0].ParameterType;
                args = new object[] { value ?? (parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null) };
            }
            Call(behaviour, method, args);
            return true;
        }

        // The instance method with that name and parameter count (0 or 1; -1 for 0, else 1) on the type or its bases.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (parameterCount < 0)
            {
                return FindMethod(type, name, 0) ?? FindMethod(type, name, 1);
            }
            var key = (type, name, parameterCount);
            if (s_methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(MethodFlags))
                {
                    if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameterCount)
                    {
                        found = method;
                        break;
                    }
                }
            }
            s_methods[key] = found;
            return found;
        }

        internal static Type[] RequiredComponents(Type componentType)
        {
            if (s_required.TryGetValue(componentType, out Type[] required))
            {
                return required;
            }
            List<Type> types = new List<Type>();
            foreach (RequireComponentAttribute attribute in componentType.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                foreach (Type t in new[] { attribute.m_Type0, attribute.m_Type1, attribute.m_Type2 })
                {
                    if (t != null && !types.Contains(t))
                    {
                        types.Add(t);
                    }
                }
            }
            required = types.ToArray();
            s_required[componentType] = required;
            return required;
        }
    }
}
