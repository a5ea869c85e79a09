// Stand-in runtime (not Unity API): what a placeholder prefab holds. The real prefab's serialized
// fields would point at its widgets and child objects; here each empty one gets a blank child
// object of the declared type, [Serializable] classes a new instance, [Serializable] structs their
// empty fields filled, arrays and lists an empty one, strings an empty string.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int MaxDepth = 2;

        internal static bool Filling;

        internal static void Fill(object target, Transform parent, int depth)
        {
            for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized
                        || (!field.IsPublic && field.GetCustomAttribute<SerializeFieldAttribute>() == null))
                    {
                        continue;
                    }
                    // A [Serializable] struct keeps its values and gets its empty fields filled.
                    if (IsSerializableStruct(field.FieldType))
                    {
                        if (depth < MaxDepth)
                        {
                            object boxed = field.GetValue(target);
                            Fill(boxed, parent, depth + 1);
                            field.SetValue(target, boxed);
                        }
                        continue;
                    }
                    if (field.GetValue(target) != null)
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

        private static bool IsSerializableStruct(Type type)
        {
            return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.IsSerializable && type.Namespace != typeof(Vector3).Namespace;
        }

        private static object Make(string name, Type type, Transform parent, int depth)
        {
            // Unity serializes a string field as empty, never null.
            if (type == typeof(string))
            {
                return string.Empty;
            }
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
                // The new component is filled here, to the depth limit, not again as a new asset script.
                Component component;
                Filling = true;
                try
                {
                    component = Child(name, parent).AddComponent(type);
                }
                finally
                {
                    Filling = false;
                }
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
