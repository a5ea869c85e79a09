/*
 * Notice board web page popup; bLogin marks an opening made during login, so closing also closes
 * the login scene's notice UI and starts the loading wait screen, once per opening.
 */
using UnityEngine;

public class Pop_NoticeBoard : MonoBehaviour
{
    public UIWebView webview;

    private bool bLogin;

    public void EnterPopUp(string _url, bool isLogin)
    {
        if (GlobalUI.uiwebview != null)
        {
            GlobalUI.uiwebview.PushStack(EPopWebView.NoticeBoard);
        }
        webview.CallWebView(_url);
        gameObject.SetActive(true);
        bLogin = isLogin;
    }

    public void ClosePopUp()
    {
        if (bLogin)
        {
            BeginScene sceneManager = FindObjectOfType(typeof(BeginScene)) as BeginScene;
            // BeginScene must exist when bLogin is set, since the result is used without a null
            // check.
            sceneManager.OnClick_Close_433_Notice_UI();
            bLogin = false;
            UI_BeforeLoadBundle ss = Assets.Scripts.Cores.Core.Presenter.Get<UI_BeforeLoadBundle>();

            string strTitle = Assets.Scripts.Utility.Util.GetStringLanguageTable(10045);
            ss.Start_LoadWaitUI(strTitle, false);
        }
        webview.RemoveWebView();
        gameObject.SetActive(false);
        if (GlobalUI.uiwebview != null)
        {
            GlobalUI.uiwebview.ClosePopup();
        }
    }

    public void Button_Back()
    {
        webview.Process_back();
    }
}
