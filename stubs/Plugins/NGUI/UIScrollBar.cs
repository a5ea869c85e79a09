// Stand-in for NGUI's UIScrollBar (third-party UI plug-in): a progress bar with a thumb size.
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
    private float _barSize = 1f;

    public float barSize
    {
        get { return _barSize; }
        set { _barSize = Mathf.Clamp01(value); }
    }
}
