// Stand-in for NGUI's UITextList (third-party UI plug-in): a scrolling list of paragraphs shown in a label.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;

    private readonly List<string> _paragraphs = new List<string>();

    public void Add(string text)
    {
        _paragraphs.Add(text ?? "");
        while (paragraphHistory > 0 && _paragraphs.Count > paragraphHistory)
        {
            _paragraphs.RemoveAt(0);
        }
        UpdateLabel();
    }

    public void Clear()
    {
        _paragraphs.Clear();
        UpdateLabel();
    }

    private void UpdateLabel()
    {
        if (textLabel == null)
        {
            textLabel = GetComponentInChildren<UILabel>();
        }
        if (textLabel != null)
        {
            // Every kept paragraph is shown at once; NGUI's list wraps them and shows only the
            // lines that fit.
            textLabel.text = string.Join("\n", _paragraphs);
        }
    }
}
