// Stand-in for NGUI's UIInput (third-party UI plug-in): an editable text value shown through a label.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string _value = "";
    private string _defaultText;

    public string value
    {
        get { return _value; }
        set
        {
            string text = value ?? "";
            if (_value == text)
            {
                return;
            }
            _value = text;
            UpdateLabel();
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }

    // Text the label shows while the value is empty: at first the label's own text.
    public string defaultText
    {
        get
        {
            if (_defaultText == null && label != null)
            {
                _defaultText = label.text;
            }
            return _defaultText ?? "";
        }
        set
        {
            _defaultText = value;
            UpdateLabel();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value)
            {
                selection = this;
            }
            else if (selection == this)
            {
                selection = null;
            }
        }
    }

    private void Start()
    {
        UpdateLabel();
    }

    public void Submit()
    {
        if (current != null)
        {
            return;
        }
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }

    public void UpdateLabel()
    {
        if (label != null)
        {
            string placeholder = defaultText;
            label.text = string.IsNullOrEmpty(_value) ? placeholder : _value;
        }
    }
}
