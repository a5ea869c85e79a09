/*
 * Terms popup that loads one hidden native web view per WebViews entry, then reveals the content
 * and all views after every view reports a completed load. termsstr gives each view its address by
 * index, so WebViews can hold no more than two entries.
 */
using UnityEngine;
using System.Collections;

public class Pop_Terms : MonoBehaviour
{
    public UIWebView[] WebViews;
    public UnityEngine.GameObject ActiveObject;
    public Pop_TermsPushPop push;

    private int count;

    private string[] termsstr = new string[2] { string.Empty, string.Empty };


    public void EnterPopUp()
    {
        gameObject.SetActive(true);
        ActiveObject.SetActive(false);
        count = 0;
        StartCoroutine(_EnterPopup());
    }

    private IEnumerator _EnterPopup()
    {
        for (int i = 0; i < WebViews.Length; ++i)
        {
            WebViews[i].CallWebView(termsstr[i], false, gameObject, "RecvWebView");
        }
        // Waits one frame after the requests before ending the loading wait screen.
        yield return null;
        UI_BeforeLoadBundle ss = Assets.Scripts.Cores.Core.Presenter.Get<UI_BeforeLoadBundle>();
        ss.End_LoadWaitUI();
    }

    public void ClickBtn()
    {
        push.EnterPopup();
        for (int i = 0; i < WebViews.Length; ++i)
        {
            WebViews[i].RemoveWebView();
        }
        // The views are already removed, so the removal inside ClosePopUp finds no key and
        // returns.
        ClosePopUp();
    }

    public void ClosePopUp()
    {
        if (Application.isEditor == false)
        {
            for (int i = 0; i < WebViews.Length; ++i)
            {
                WebViews[i].RemoveWebView();
            }
        }
        ActiveObject.SetActive(false);
    }

    private void RecvWebView(string _strlog)
    {
        if (_strlog.Contains("Loading complete") == false)
        {
            return;
        }
        ++count;
        // count is reset here and in EnterPopUp, so each opening waits for a full set of
        // completions.
        if (count >= WebViews.Length)
        {
            ActiveObject.SetActive(true);
            for (int i = 0; i < WebViews.Length; ++i)
            {
                WebViews[i].WebViewVisible(true);
            }
            count = 0;
        }
    }
}
