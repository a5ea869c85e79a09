// Stand-in runtime (not Unity API): Object.Instantiate's copy of a GameObject hierarchy or of an asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags FieldFlags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 7;

        internal static bool Building { get; private set; }

        internal static Object Clone(Object original, Transform parent, bool placeAt, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Unity copies an asset's serialized fields deeply, as it does a component's.
                Object asset = original.CloneAsset();
                CopyFields(original, asset, original.GetType(), new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Building = true;
            try
            {
                root = CloneHierarchy(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyComponent(from, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                Building = false;
            }
            root.name = source.name + "(Clone)";
            Transform rootTransform = root.transform;
            if (parent != null)
            {
                rootTransform._parent = parent;
                parent._children.Add(rootTransform);
            }
            if (placeAt)
            {
                rootTransform.position = position;
                rootTransform.rotation = rotation;
            }
            else if (parent == null)
            {
                rootTransform.localPosition = source.transform.position;
                rootTransform.localRotation = source.transform.rotation;
            }
            if (root.IsLive)
            {
                PlayerLoop.Activate(root);
            }
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone._activeSelf = source._activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.hideFlags = source.hideFlags;
            map[source] = clone;
            Transform from = source.transform;
            Transform to = clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (Component component in source._components)
            {
                if (!(component is Transform) && !component._destroyed)
                {
                    Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy._gameObject = clone;
                    clone._components.Add(copy);
                    PlayerLoop.ComponentAdded(copy);
                    map[component] = copy;
                }
            }
            foreach (Transform child in from._children)
            {
                if (!child._destroyed)
                {
                    Transform childClone = CloneHierarchy(child.gameObject, map).transform;
                    childClone._parent = to;
                    to._children.Add(childClone);
                }
            }
            return clone;
        }

        private static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour behaviour)
            {
                ((Behaviour)to)._enabled = behaviour._enabled;
            }
            CopyFields(from, to, from.GetType(), map, 0);
        }

        private static bool IsEngineBase(Type type)
        {
            return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component)
                || type == typeof(Object) || type == typeof(object);
        }

        // Engine and plug-in stand-ins keep all their state in a copy; the game's scripts keep what Unity serializes.
        private static bool IsStandIn(Type type)
        {
            string assembly = type.Assembly.GetName().Name;
            return assembly == "UnityEngine" || assembly == "Plugins";
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool standIn = IsStandIn(t);
                foreach (FieldInfo field in t.GetFields(FieldFlags))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!standIn && !IsSerialized(field))
                    {
                        continue;
                    }
                    field.SetValue(to, CloneValue(field.GetValue(from), !standIn, map, depth));
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeFieldAttribute), false))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsValueType)
            {
                // Any non-generic struct counts as serialized here, even one without
                // [Serializable], which Unity requires of a script's own structs.
                return !type.IsGenericType;
            }
            return IsSerializableClass(type);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        private static object CloneValue(object value, bool deep, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    // A null field of a [Serializable] class stays null in the copy; Unity's
                    // serializer fills such a field with a new default instance.
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object clone) ? clone : obj;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CloneValue(array.GetValue(i), deep, map, depth + 1), i);
                    }
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                // A serialized struct of the game's (a HUD slot) refers to the copy's own objects, as Unity's does.
                if (!deep || depth >= MaxDepth || type.IsPrimitive || type.IsEnum || IsStandIn(type) || (type.Namespace != null && type.Namespace.StartsWith("System")))
                {
                    return value;
                }
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map, depth + 1);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    listCopy.Add(CloneValue(item, deep, map, depth + 1));
                }
                return listCopy;
            }
            if (deep && depth < MaxDepth && IsSerializableClass(type))
            {
                object copy;
                try
                {
                    copy = Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(type);
                }
                CopyFields(value, copy, type, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
