/*
 * Shows a web page in a popup; closing removes the native view, tells GlobalUI's web view manager
 * (when present) to close its popup and hides this one.
 */
using UnityEngine;

public class Pop_Customer_Center : MonoBehaviour
{
    public UIWebView webview;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void EnterPopup(string url)
    {
        webview.CallWebView(url);
        gameObject.SetActive(true);
    }

    public void ClosePopup()
    {
        webview.RemoveWebView();
        if (GlobalUI.uiwebview != null)
        {
            GlobalUI.uiwebview.ClosePopup();
        }
        gameObject.SetActive(false);
    }
}
