// Stand-in for NGUI's UIWidgetContainer (third-party UI plug-in): base of interactive controls.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
