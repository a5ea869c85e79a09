// Stand-in for NGUI's UIDrawCall (third-party UI plug-in); only its clipping modes are used.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None,
        TextureMask,
        SoftClip,
        ConstrainButDontClip
    }
}
