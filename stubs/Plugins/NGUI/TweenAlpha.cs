// Stand-in for NGUI's TweenAlpha (third-party UI plug-in): tweens the alpha of the widget or panel it sits on.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIRect _rect;

    public float value
    {
        get { return Target() != null ? _rect.alpha : 0f; }
        set
        {
            if (Target() != null)
            {
                _rect.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    private UIRect Target()
    {
        if (_rect == null)
        {
            _rect = GetComponent<UIRect>();
        }
        return _rect;
    }
}
