using System;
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

    /// <summary>
    /// The back key outside a match (GameUI takes it in one): the top popup closes, which pops its
    /// entry, or with none the exit dialog that the lobby holds opens with its own addresses.
    /// </summary>
    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape) || GameEngine.instance.currentGameinfo)
        {
            return;
        }
        if (_stack.Count == 0)
        {
            Pop_Exit exit = Held<Pop_Exit>(false);
            if (exit != null)
            {
                exit.EnterPopUp(exit.imageurl, exit.pageurl, exit.linkurl);
            }
            return;
        }
        EPopWebView top = _stack.Peek();
        if (top == EPopWebView.Exit)
        {
            Held<Pop_Exit>(true).Bt_Cancle();
        }
        else if (top == EPopWebView.NoticeBoard)
        {
            Held<Pop_NoticeBoard>(true).ClosePopUp();
        }
        else
        {
            Array.Find(Resources.FindObjectsOfTypeAll<Pop_EventWebView>(), p => p.pop_type == top && p.gameObject.activeInHierarchy).ClosePopUp();
        }
    }

    // The scene's popup of that type; the one showing where shown.
    private static T Held<T>(bool shown) where T : MonoBehaviour
    {
        return Array.Find(Resources.FindObjectsOfTypeAll<T>(), p => !shown || p.gameObject.activeInHierarchy);
    }
}
