// Stand-in for NGUI's UIProgressBar (third-party UI plug-in): a 0..1 value with an onChange list.
using System.Collections.Generic;

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = value < 0f ? 0f : (value > 1f ? 1f : value);
            if (mValue == v)
            {
                return;
            }
            // The value is only stored; NGUI's bar also redraws its foreground and thumb to match.
            mValue = v;
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }
}
