using UnityEngine;

/// <summary>
/// Helper class for UniWebView. It provides some utilities.
/// </summary>
public class UniWebViewHelper
{
    /// <summary>
    /// The screen height. In a long time it was not possible to get screen height when it is portrait mode.
    /// Above issues is fixed by Unity 3.2.
    /// </summary>
    public static int screenHeight
    {
        // Returns Unity's current value unchanged, so it follows the current orientation.
        get
        {
            // Screen.height is referred to orientation, Just ignore it now. Above issues is fixed in Unity 3.2
            return Screen.height;
        }
    }

    /// <summary>
    /// The screen width. In a long time it was not possible to get screen height when it is portrait mode.
    /// Above issues is fixed by Unity 3.2.
    /// </summary>
    /// <value>
    /// The screen width.
    /// </value>
    public static int screenWidth
    {
        // Also returned unchanged, so width and height swap when the device rotates.
        get
        {
            // Screen.height is referred to orientation, Just ignore it now. Above issues is fixed in Unity 3.2
            return Screen.width;
        }
    }
}
