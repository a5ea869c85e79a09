// Stand-in for NGUI's UIPanel (third-party UI plug-in): alpha and clip region of the widgets under it.
using UnityEngine;

public class UIPanel : UIRect
{
    private float _alpha = 1f;
    private Vector4 _clipRange = new Vector4(0f, 0f, 300f, 200f);
    private Vector2 _clipOffset = Vector2.zero;
    private Vector2 _clipSoftness = new Vector2(4f, 4f);

    public int depth;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

    public override float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp01(value); }
    }

    public Vector4 baseClipRegion
    {
        get { return _clipRange; }
        set { _clipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return _clipOffset; }
        set { _clipOffset = value; }
    }

    public Vector2 clipSoftness
    {
        get { return _clipSoftness; }
        set { _clipSoftness = value; }
    }

    // Centre and size of the visible area in the panel's space; an unclipped panel sees the whole screen.
    public Vector4 finalClipRegion
    {
        get
        {
            Vector4 size = _clipRange;
            if (clipping == UIDrawCall.Clipping.None)
            {
                UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
                size.z = root != null ? root.manualWidth : Screen.width;
                size.w = root != null ? root.manualHeight : Screen.height;
            }
            return new Vector4(size.x + _clipOffset.x, size.y + _clipOffset.y, size.z, size.w);
        }
    }

    public float width
    {
        get { return finalClipRegion.z; }
    }

    public float height
    {
        get { return finalClipRegion.w; }
    }
}
