// Stand-in for FxPro's FxProNS.DOFHelperParams (third-party plug-in).
using UnityEngine;

namespace FxProNS
{
    /// <summary>
    /// The depth-of-field settings of an FxPro component.
    /// </summary>
    public class DOFHelperParams
    {
        public bool AutoFocus;

        public Vector3 focusPoint;

        public float FocalLengthMultiplier = 0.33f;
    }
}
