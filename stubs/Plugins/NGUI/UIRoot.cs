// Stand-in for NGUI's UIRoot (third-party UI plug-in): the top of a UI hierarchy and its virtual screen size.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
}
