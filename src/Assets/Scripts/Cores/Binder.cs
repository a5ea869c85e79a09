using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Cores
{
    /// <summary>
    /// Makes MonoBehaviours of a base type from a name and runs the constructor that was set for
    /// that base type on them.
    /// </summary>
    public static class Binder
    {
        private static readonly Dictionary<Type, Constructor> _constructors = new Dictionary<Type, Constructor>();

        public static void SetConstructor<T>(Constructor constructor)
        {
            _constructors[typeof(T)] = constructor;
        }

        public static void Clear()
        {
            _constructors.Clear();
        }

        /// <summary>
        /// The T already on the object (or one added by the object's name), after T's constructor.
        /// </summary>
        public static object ConstructorMonoBehaviour<T>(GameObject obj) where T : MonoBehaviour
        {
            T component = obj.GetComponent<T>();
            if (component == null)
                return AddComponent<T>(obj.name, obj);
            return _Construct<T>(component);
        }

        /// <summary>
        /// Adds the T-derived class called name (from the game or an assembly built on it) to the
        /// object and runs T's constructor on it.
        /// </summary>
        public static object AddComponent<T>(string name, GameObject obj) where T : MonoBehaviour
        {
            string home = typeof(T).Assembly.GetName().Name;
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(T).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == home))
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(T).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null)
                return null;
            return _Construct<T>(obj.AddComponent(type));
        }

        private static object _Construct<T>(object component)
        {
            Constructor constructor;
            if (_constructors.TryGetValue(typeof(T), out constructor))
                return constructor(component);
            return component;
        }
    }
}
