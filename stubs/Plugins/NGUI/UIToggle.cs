// Stand-in for NGUI's UIToggle (third-party UI plug-in): a checkbox or, with a group, a radio button.
using System.Collections.Generic;

public class UIToggle : UIWidgetContainer
{
    public static List<UIToggle> list = new List<UIToggle>();

    // The toggle whose onChange handlers are running.
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool instantTween;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool _isActive = true;
    private bool _started;

    public bool value
    {
        get { return _started ? _isActive : startsActive; }
        set
        {
            if (!_started)
            {
                startsActive = value;
            }
            else if (group == 0 || value || optionCanBeNone)
            {
                Set(value, true);
            }
        }
    }

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }

    // Sent by the UI camera (or the host) when the toggle is clicked.
    private void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    private void Start()
    {
        if (_started)
        {
            return;
        }
        _isActive = !startsActive;
        _started = true;
        bool instant = instantTween;
        instantTween = true;
        Set(startsActive, true);
        instantTween = instant;
    }

    public void Set(bool state, bool notify)
    {
        if (!_started)
        {
            _isActive = state;
            startsActive = state;
            return;
        }
        if (_isActive == state)
        {
            return;
        }
        if (group != 0 && state)
        {
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other.group == group)
                {
                    other.Set(false, true);
                }
            }
        }
        // Only the state changes; NGUI's Set also fades the active sprite and plays the active
        // animation.
        _isActive = state;
        if (notify && current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
