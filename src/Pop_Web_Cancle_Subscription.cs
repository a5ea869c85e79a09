/*
 * Opens a page in the attached web view; closing removes the native view and hides the popup
 * without touching GlobalUI's popup stack.
 */
using UnityEngine;

public class Pop_Web_Cancle_Subscription : MonoBehaviour 
{
    public UIWebView webWnd;

    public void EnterPopUp(string url)
    {
        webWnd.CallWebView(url);
        gameObject.SetActive(true);
    }

    public void ClosePopup()
    {
        webWnd.RemoveWebView();
        gameObject.SetActive(false);
    }
}
