// Stand-in for NGUI's UICamera (third-party UI plug-in): the camera that sees a UI; no input is read.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static List<UICamera> list = new List<UICamera>();

    // Touch that raised the current event; -1 is the left mouse button.
    public static int currentTouchID = -1;

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera cam in list)
            {
                if (cam != null && cam.enabled)
                {
                    return cam.cachedCamera;
                }
            }
            return null;
        }
    }

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }
}
