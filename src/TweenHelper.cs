using UnityEngine;

/// <summary>
/// Replays the tweens of a popup or effect object each time it is shown.
/// </summary>
public class TweenHelper : MonoBehaviour
{
    /// <summary>
    /// Puts every tween on this object and its children back to its start and plays it forward.
    /// </summary>
    public void Reset()
    {
        foreach (UITweener tween in GetComponentsInChildren<UITweener>(true))
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
