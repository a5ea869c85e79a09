// Stand-in for NGUI's UIButton (third-party UI plug-in): a clickable control with an onClick list.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
    public static UIButton current;

    private bool _interactable = true;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public override bool isEnabled
    {
        get { return enabled && _interactable; }
        set
        {
            if (isEnabled == value)
            {
                return;
            }
            _interactable = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    // Sent by the UI camera (or the host) when the button is clicked.
    protected virtual void OnClick()
    {
        if (current != null || !isEnabled)
        {
            return;
        }
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}
