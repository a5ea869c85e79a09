// Stand-in for NGUI's UISprite (third-party UI plug-in): names a sprite in an atlas.
public class UISprite : UIBasicSprite
{
    private UIAtlas _atlas;
    private string _spriteName;

    public UIAtlas atlas
    {
        get { return _atlas; }
        set { _atlas = value; }
    }

    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value; }
    }
}
