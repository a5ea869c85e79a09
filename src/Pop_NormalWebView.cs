/*
 * Titled web page popup that records itself on GlobalUI's popup stack as webviewType; the
 * three-argument overload sets that type and then opens the page through the two-argument one.
 */
using UnityEngine;

public class Pop_NormalWebView : MonoBehaviour
{
    public EPopWebView webviewType;
    public UILabel title;
    public UIWebView webWnd;

    public void EnterPopUp(string _title, string url)
    {
        if (GlobalUI.uiwebview != null)
        {
            GlobalUI.uiwebview.PushStack(webviewType);
        }
        title.text = _title;
        webWnd.CallWebView(url);
        gameObject.SetActive(true);
    }

    public void EnterPopUp(EPopWebView webviewtype, string _title, string url)
    {
        webviewType = webviewtype;
        EnterPopUp(_title, url);
    }

    public void ClosePopup()
    {
        webWnd.RemoveWebView();
        gameObject.SetActive(false);
    }
}
