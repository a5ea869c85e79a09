// Stand-in for NGUI's UITexture (third-party UI plug-in): shows a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    private Texture _mainTexture;

    public Texture mainTexture
    {
        get { return _mainTexture; }
        set { _mainTexture = value; }
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (_mainTexture != null)
        {
            width = _mainTexture.width;
            height = _mainTexture.height;
        }
    }
}
