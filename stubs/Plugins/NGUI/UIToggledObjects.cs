// Stand-in for NGUI's UIToggledObjects (third-party UI plug-in): shows or hides objects with a toggle's value.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    private void Awake()
    {
        Listen();
    }

    private void Start()
    {
        Listen();
    }

    private void Listen()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null)
        {
            EventDelegate.Add(toggle.onChange, Toggle);
        }
    }

    public void Toggle()
    {
        // NGUI reads only UIToggle.current here; this stub falls back to this object's toggle when
        // no toggle is notifying.
        UIToggle toggle = UIToggle.current != null ? UIToggle.current : GetComponent<UIToggle>();
        if (toggle == null || !enabled)
        {
            return;
        }
        bool value = toggle.value;
        foreach (GameObject go in activate)
        {
            if (go != null)
            {
                go.SetActive(value);
            }
        }
        foreach (GameObject go in deactivate)
        {
            if (go != null)
            {
                go.SetActive(!value);
            }
        }
    }
}
