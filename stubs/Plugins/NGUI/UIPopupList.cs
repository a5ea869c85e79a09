// Stand-in for NGUI's UIPopupList (third-party UI plug-in): a list of items with a selected value.
using System.Collections.Generic;

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string _selectedItem;

    public string value
    {
        get { return _selectedItem; }
        set
        {
            if (_selectedItem == value)
            {
                return;
            }
            _selectedItem = value;
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }

    public object data
    {
        get
        {
            int index = items.IndexOf(_selectedItem);
            return index >= 0 && index < itemData.Count ? itemData[index] : null;
        }
    }

    public void AddItem(string text)
    {
        AddItem(text, null);
    }

    public void AddItem(string text, object data)
    {
        items.Add(text);
        itemData.Add(data);
    }

    public void Clear()
    {
        items.Clear();
        itemData.Clear();
    }
}
