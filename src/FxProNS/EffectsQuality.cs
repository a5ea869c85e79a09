/*
 * Four effect quality levels, ordered from High (0) down to Fastest (3).
 */
using UnityEngine;

namespace FxProNS
{
    #region public enums
    public enum EffectsQuality {
        High, Normal, Fast, Fastest
    }
    #endregion
}
