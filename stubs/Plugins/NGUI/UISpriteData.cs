// Stand-in for NGUI's UISpriteData (third-party UI plug-in): one sprite of an atlas.
public class UISpriteData
{
    public string name = "Sprite";
    public int width;
    public int height;
}
