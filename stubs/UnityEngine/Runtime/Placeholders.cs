// Stand-in runtime (not Unity API): what a placeholder prefab holds. The real prefab's serialized
// fields would point at its widgets and child objects; here each empty one gets a blank child
// object of the declared type, [Serializable] classes a new instance, arrays and lists an empty one.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int MaxDepth = 2;

        internal static void Fill(object target, Transform parent, int depth)
        {
            for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || field.GetValue(target) != null
                        || (!field.IsPublic && field.GetCustomAttribute<SerializeFieldAttribute>() == null))
                    {
                        continue;
                    }
                    object value = Make(field.Name, field.FieldType, parent, depth);
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static object Make(string name, Type type, Transform parent, int depth)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType && !type.IsAbstract)
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(GameObject))
            {
                return Child(name, parent);
            }
            if (type == typeof(Transform))
            {
                return Child(name, parent).transform;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                Component component = Child(name, parent).AddComponent(type);
                if (depth < MaxDepth && component is MonoBehaviour)
                {
                    Fill(component, component.transform, depth + 1);
                }
                return component;
            }
            if (depth < MaxDepth && type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object instance = Activator.CreateInstance(type);
                Fill(instance, Child(name, parent).transform, depth + 1);
                return instance;
            }
            return null;
        }

        private static GameObject Child(string name, Transform parent)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child;
        }
    }
}
