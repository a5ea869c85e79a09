/*
 * Wait-screen widget that survives scene loads and lets callers replace its message and background
 * sprite, skipping any call whose widget is unassigned.
 */
using UnityEngine;

public class LoadWait : MonoBehaviour
{
    public UILabel _msgLabel;
    public UISprite _bgImage;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void SetMsg(string msg)
    {
        // The exact text "Now loading" is ignored, leaving the current message in place.
        if (msg == "Now loading") return ;

        if (null == _msgLabel)
            return;

        _msgLabel.text = msg ;
    }

    public void SetBackGroundImage(string spriteName)
    {
        if (null == _bgImage)
            return;

        _bgImage.spriteName = spriteName;
    }   
}
