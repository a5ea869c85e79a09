// Stand-in for FxPro's FxPro camera effect component (third-party plug-in).
using FxProNS;
using UnityEngine;

/// <summary>
/// The post-effect settings on a camera; they are kept, nothing is rendered.
/// </summary>
public class FxPro : MonoBehaviour
{
    public bool DOFEnabled = true;

    public DOFHelperParams DOFParams = new DOFHelperParams();

    public bool ColorEffectsEnabled = true;

    public float FogStrength;
}
