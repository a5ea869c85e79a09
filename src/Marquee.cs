using UnityEngine;

/// <summary>
/// Scrolls a single label left to right across the screen and wraps it back around.
/// </summary>
public class Marquee : MonoBehaviour
{
    

    public string message = "Where we're going, we don't need roads. Set up message's rect if we haven't already.. var dimensions = GUI.skin.label.CalcSize(new GUIContent(message)) If message has moved past the right side, move it back to the left.Start message past the left side of the screen.Use this for initializationdfSkillInfo skillInfo = gamefactory.GetFactoryItem<dfSkillInfo>( charfacitem.SkillIndices[m].............. ";
    public float scrollSpeed = 50.0f;
    private Rect messageRect;
    
    
    void OnGUI()
    {
        // Set up message's rect if we haven't already.
        if (messageRect.width == 0.0f)
        {
            var dimensions = GUI.skin.label.CalcSize(new GUIContent(message));
            messageRect.x = -dimensions.x; // Start message past the left side of the screen.
            messageRect.width = dimensions.x;
            messageRect.height = dimensions.y;
        }

        // Semi-standard frame-rate-independent movement logic: rate times time.
        messageRect.x += Time.deltaTime * scrollSpeed;

        // If message has moved past the right side, move it back to the left.
        if (messageRect.x > Screen.width)
            messageRect.x = -messageRect.width;

        // Draw the label.
        GUI.Label(messageRect, message);
    }

}
