using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The web-view popups (terms, events, notices, exit) over the UI: each one pushes itself when it
/// opens and pops itself when it closes, so the top of the stack is the one showing.
/// </summary>
public partial class WebViewPopupStack : MonoBehaviour
{
    private readonly Stack<EPopWebView> _stack = new Stack<EPopWebView>();

    public void PushStack(EPopWebView type)
    {
        _stack.Push(type);
    }

    public void ClosePopup()
    {
        if (_stack.Count > 0)
        {
            _stack.Pop();
        }
    }
}
