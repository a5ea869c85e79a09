/*
 * Shows a series of event pages one at a time in a single native web view, each with its own link.
 * EnterPopUp stores the url and link arrays and loads the first page; LoadedURL advances count
 * once per request when the native side reports back, and ClosePopUp then loads the next page or
 * closes. The locked flag spans a request and its callback, and ClosePopUp ignores presses while
 * it is set.
 */
using System;
using System.Linq;
using UnityEngine;

public class Pop_EventWebView : MonoBehaviour
{
    public UnityEngine.GameObject activeobj;
    public UIWebView webview;

    private string url;
    private string link;
    private int count;
    private bool locked;
    public string[] loadurls;
    public string[] loadlinks;
    public int maxcount;
    public UIToggle uitoggle;
    public EPopWebView pop_type = EPopWebView.None;

    public void EnterPopUp(string[] _url, string[] _link)
    {
        if (GlobalUI.uiwebview != null)
        {
            GlobalUI.uiwebview.PushStack(pop_type);
        }
        if (uitoggle != null)
        {
            uitoggle.value = false;
        }
        loadurls = _url;
        loadlinks = _link;
        // loadurls must not be null; an empty array closes the popup at once.
        if (webview == null || loadurls.Length <= 0)
        {
            close();
            return;
        }
        if (string.IsNullOrEmpty(webview.currentkey) == false)
        {
            webview.RemoveWebView();
        }
        gameObject.SetActive(true);
        // Page content stays hidden until LoadedURL sees a completed load.
        activeobj.SetActive(false);
        maxcount = loadurls.Length;
        count = 0;
        CallEventURL();
    }

    private void CallEventURL()
    {
        locked = true;
        // loadlinks must be at least as long as loadurls, since both are read at the same index.
        url = loadurls[count];
        link = loadlinks[count];
        // The first page creates a hidden view that reports to LoadedURL; later pages reuse that
        // view through LoadURL.
        if (string.IsNullOrEmpty(webview.currentkey))
        {
            webview.CallWebView(url, false, gameObject, "LoadedURL");
        }
        else
        {
            webview.LoadURL(url);
        }
    }

    /// <summary>
    /// Callback from the native view; any other message ends the wait for the current page, so the
    /// popup can still close or move on.
    /// </summary>
    private void LoadedURL(string _strmsg)
    {
        if (_strmsg.Contains("Loading complete") == false)
        {
            if (locked)
            {
                ++count;
                locked = false;
            }
            return;
        }
        gameObject.SetActive(true);
        activeobj.SetActive(true);
        webview.WebViewVisible(true);
        if (locked)
        {
            ++count;
            locked = false;
        }
    }

    public void ClickPage()
    {
        if (string.IsNullOrEmpty(link))
        {
            return;
        }
        Application.OpenURL(link);
    }

    public void ClosePopUp()
    {
        if (locked)
        {
            return;
        }
        // Example with two urls: the first callback moves count to 1, so a close loads the second;
        // its callback moves count to 2 and the next close calls close().
        if (count < maxcount)
        {
            if (uitoggle != null)
            {
                uitoggle.value = false;
            }
            CallEventURL();
        }
        else
        {
            close();
        }
    }

    private void close()
    {
        if (webview != null)
        {
            webview.RemoveWebView();
        }
        activeobj.SetActive(false);
        if (GlobalUI.instance == null)
        {
            gameObject.SetActive(false);
        }
        // Event popups also save the client file before the login scene closes its notice UI;
        // Notice popups only notify the scene.
        if (pop_type == EPopWebView.Event)
        {
            ClientFileManager.SaveClientFile();
            BeginScene sceneManager = FindObjectOfType(typeof(BeginScene)) as BeginScene;
            if (sceneManager != null)
            {
                sceneManager.OnClick_Close_433_Notice_UI();
            }
        }
        else if (pop_type == EPopWebView.Notice)
        {
            BeginScene sceneManager = FindObjectOfType(typeof(BeginScene)) as BeginScene;
            if (sceneManager != null)
            {
                sceneManager.OnClick_Close_433_Notice_UI();
            }
        }
        if (GlobalUI.uiwebview != null)
        {
            GlobalUI.uiwebview.ClosePopup();
        }
        gameObject.SetActive(false);
    }

    public void AddNotViewEvent()
    {
        // uitoggle must be assigned; with the box unchecked the press is ignored, otherwise it
        // behaves like ClosePopUp.
        if (uitoggle.value == false)
        {
            return;
        }

        this.ClosePopUp();
    }
}
