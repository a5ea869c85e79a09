// Stand-in for NGUI's UIRect (third-party UI plug-in): base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}
