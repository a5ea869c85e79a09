/*
 * Coroutine that starts a full-screen movie on a black background with the given control and
 * scaling modes, then finishes after two end-of-frame waits.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utility
{
  public class MoviePlayer : MonoBehaviour
  {
    public static IEnumerator Play(string moviePath, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scaleMode)
    {
      Handheld.PlayFullScreenMovie(moviePath, Color.black, controlMode, scaleMode);
      yield return new WaitForEndOfFrame();
      yield return new WaitForEndOfFrame();
    }
  }
}
