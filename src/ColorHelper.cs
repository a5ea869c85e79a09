using UnityEngine;

/// <summary>
/// Tints the sprites of an aim reticle: setColor while it is set on a target, normalColor otherwise.
/// </summary>
public class ColorHelper : MonoBehaviour
{
    public Color normalColor = Color.white;
    public Color setColor = Color.red;

    public void SetSpriteColor(bool set)
    {
        foreach (UISprite sprite in GetComponentsInChildren<UISprite>(true))
        {
            sprite.color = set ? setColor : normalColor;
        }
    }
}
