using UnityEngine;

/// <summary>
/// A widget that shows a tooltip while it is held: NGUI's press events keep bPressed, and the
/// tooltip goes at the widget's position plus vLocalOffset.
/// </summary>
public class UITooltipEx : MonoBehaviour
{
    public Vector2 vLocalOffset;

    public bool bPressed;

    void OnPress(bool pressed)
    {
        bPressed = pressed;
    }
}
