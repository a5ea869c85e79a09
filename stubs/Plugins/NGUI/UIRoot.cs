// Stand-in for NGUI's UIRoot (third-party UI plug-in): the top of a UI hierarchy and its virtual screen size.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;

    // As NGUI does, the root scales its virtual height to the two units that the UI camera's
    // orthographic size of 1 spans.
    private void Start()
    {
        float size = 2f / manualHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}
