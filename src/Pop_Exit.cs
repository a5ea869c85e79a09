/*
 * Exit confirmation popup that can show a banner image downloaded from a URL, with buttons to
 * quit, cancel or open two external pages. EnterPopUp stores the three URLs and either starts the
 * download or shows the popup at once; the texture is cached in mTex and destroyed along with the
 * component.
 */
using UnityEngine;
using System.Collections;

public class Pop_Exit : MonoBehaviour
{
    public UnityEngine.GameObject activeobj;
    public UITexture targettexture;
    private Texture2D mTex;

    public string imageurl = "http://www.yourwebsite.com/logo.png";
    public string pageurl = "http://www.yourwebsite.com/logo.png";
    public string linkurl = "http://www.yourwebsite.com/logo.png";
    public bool pixelPerfect = true;

    public void EnterPopUp(string _imageurl, string _pageurl, string _linkurl)
    {
        if (GlobalUI.uiwebview != null)
        {
            GlobalUI.uiwebview.PushStack(EPopWebView.Exit);
        }
        imageurl = _imageurl;
        pageurl = _pageurl;
        linkurl = _linkurl;
        gameObject.SetActive(true);
        activeobj.SetActive(true);
        // The image is fetched only while nothing is cached, so a later call with another image
        // URL keeps showing the first image.
        if (mTex == null && !string.IsNullOrEmpty(imageurl))
        {
            StartCoroutine("DownloadTexture");
        }
        else
        {
            ShowPopup();
        }
    }

    public void Bt_Cancle()
    {
        if (GlobalUI.uiwebview != null)
        {
            GlobalUI.uiwebview.ClosePopup();
        }
        gameObject.SetActive(false);
        activeobj.SetActive(false);
    }

    public void Click_Exit()
    {
        gameObject.SetActive(false);
        activeobj.SetActive(false);
        Application.Quit();
    }

    public void Bt_OtherGame()
    {
        Application.OpenURL(pageurl);
    }

    public void Bt_EventTexture()
    {
        Application.OpenURL(linkurl);
    }

    private IEnumerator DownloadTexture()
    {
        WWW www = new WWW(imageurl);
        yield return www;
        // After a download error mTex stays null, and the popup is still shown, without an image.
        if (string.IsNullOrEmpty(www.error))
        {
            mTex = www.texture;
        }
        if (mTex != null)
        {
            var tex = targettexture;
            tex.mainTexture = mTex;

            if (pixelPerfect)
            {
                // Resizes the widget to the texture's pixel size.
                tex.MakePixelPerfect();
            }
        }
        www.Dispose();
        ShowPopup();
    }

    private void ShowPopup()
    {
        activeobj.SetActive(true);
    }

    private void OnDestroy()
    {
        if (mTex != null)
        {
            // Textures created at runtime are not freed by garbage collection, so the downloaded
            // one is destroyed here.
            Destroy(mTex);
        }
    }

    private void Update()
    {
    }
}
