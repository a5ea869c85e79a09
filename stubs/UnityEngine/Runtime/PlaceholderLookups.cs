// Stand-in runtime (not Unity API): what a placeholder prefab answers when the game looks into it.
// The real prefab holds the children the game finds by path or index and the widgets it finds on
// them; a placeholder (a prefab that Resources.Load makes blank, its copies and the children made
// for them) makes such a child blank on first lookup, and on a child made so a component looked up
// is there as a blank one of that type. Objects the host or the game builds themselves keep
// Unity's answers.
using System;

namespace UnityEngine
{
    // Carried by each object of a placeholder prefab; Instantiate copies it with the object. Blank
    // marks a child made on lookup.
    internal sealed class PlaceholderMark : Component
    {
        internal bool _blank;
    }

    internal static class PlaceholderLookups
    {
        // Set while a blank child gets the component looked up on it, so that it is filled before its Awake.
        internal static bool Answering;

        // Marks the objects of a new placeholder prefab, or those made for one, that are not marked yet.
        internal static void MarkTree(GameObject go)
        {
            if (MarkOf(go) == null)
            {
                go.AddComponent<PlaceholderMark>();
            }
            foreach (Transform child in go.transform._children)
            {
                MarkTree(child.gameObject);
            }
        }

        // The child that a placeholder lacks, made blank; null for other objects.
        internal static Transform MissingChild(Transform parent, string name)
        {
            if (MarkOf(parent.gameObject) == null)
            {
                return null;
            }
            GameObject child = new GameObject(name);
            child.AddComponent<PlaceholderMark>()._blank = true;
            child.transform.SetParent(parent, false);
            return child.transform;
        }

        // The component that a child made on lookup lacks, made blank; null for other objects and types.
        internal static Component MissingComponent(GameObject go, Type type)
        {
            PlaceholderMark mark = MarkOf(go);
            if (mark == null || !mark._blank || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(PlaceholderMark))
            {
                return null;
            }
            Component component;
            Answering = true;
            try
            {
                component = go.AddComponent(type);
            }
            finally
            {
                Answering = false;
            }
            MarkTree(go);
            return component;
        }

        private static PlaceholderMark MarkOf(GameObject go)
        {
            foreach (Component c in go._components)
            {
                if (c is PlaceholderMark mark && !mark._destroyed)
                {
                    return mark;
                }
            }
            return null;
        }
    }
}
