/*
 * Looks up child objects and their components in a widget group by transform path, logging an
 * error for each miss while bUseLog is on. GetUIControl goes through GetUIGameObject, so a missing
 * path is logged once there and gives null without a second component error. Init is empty, left
 * for subclasses to override.
 */
using System;
using UnityEngine;

/// <summary>
/// A group of widgets under one object (mainGO) that Init binds by child path.
/// </summary>
[Serializable]
public class ControlHelper
{
    public GameObject mainGO;

    [HideInInspector]
    public bool bUseLog = true;

    public virtual void Init()
    {
    }

    public T GetUIControl<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = GetUIGameObject(parent, path);
        T control = go != null ? go.GetComponent<T>() : null;
        if (control == null && go != null && bUseLog)
        {
            Debug.LogError(typeof(T).Name + " not found on " + path);
        }
        return control;
    }

    public GameObject GetUIGameObject(GameObject parent, string path)
    {
        // The parent must not be null, because its transform is read directly.
        Transform child = parent.transform.Find(path);
        if (child == null && bUseLog)
        {
            Debug.LogError("UI object not found: " + path);
        }
        return child != null ? child.gameObject : null;
    }
}
