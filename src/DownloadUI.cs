/*
 * Drives the patch-download screen. Awake registers the first instance as the static singleton,
 * resets the percent label, loads five tip strings and hides both the confirm and gauge panels.
 * Callers then show the confirm panel with Initialize_Download_UI or SetNewVersionState, and the
 * button handlers record the player's answer in bNewVersion. SetDownloadState switches to the
 * gauge, and SetDownloadGage and SetTotalSize push progress into it. ShowImageTip starts an
 * endless coroutine that rotates the background images.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores;

public class DownloadUI : MonoBehaviour 
{
    //---------------------------------------------------------------------------
    // 변수
    //---------------------------------------------------------------------------
    private const float SHOW_TIP_DELAY = 10f;
    public UISprite uiDownGage;
    public UILabel uiPercent;
    public UILabel uiTip;
    public GameObject[] uiImage;
    public GameObject objConfirm;
    public GameObject objGage;
    public UILabel uiTotalMB;
    [HideInInspector]
    public bool bNewVersion;            // '예' 눌렀는지 체크.

    int imageIndex;
    string[] tipText;


    public float DownloadGage { get; set; }

    //---------------------------------------------------------------------------
    // 함수
    //---------------------------------------------------------------------------
    public static DownloadUI instance = null;
    void Awake () 
    {
        // Only the first instance becomes the singleton; later instances still initialise their
        // own widgets but leave instance pointing at the first.
        if (instance == null)
        {
            instance = this;
        }

        uiPercent.text = "0 %";

        tipText = new string[5];
        tipText[0] = Util.GetStringLanguageTable(5070);
        tipText[1] = Util.GetStringLanguageTable(5071);
        tipText[2] = Util.GetStringLanguageTable(5072);
        tipText[3] = Util.GetStringLanguageTable(5073);
        tipText[4] = Util.GetStringLanguageTable(5074);

        if ( objConfirm )
            objConfirm.SetActive(false);

        if (objGage)
            objGage.SetActive(false);
	}

    public void Initialize_Download_UI()
    {
        objConfirm.SetActive(true);
    }

    /// <summary>
    /// Expects gage as a percentage from 0 to 100: 42.5 gives the label "42.50 %" and a fill of
    /// 0.425.
    /// </summary>
    public void SetDownloadGage(float gage)
    {
        DownloadGage = gage;
        //UI에 Sprite를 설정한다.
        string str = string.Format("{0:F2}", gage);
        uiPercent.text = str + " %";
        uiDownGage.fillAmount = gage * 0.01f;
    }

    public void SetNewVersionState()
    {
        objConfirm.SetActive(true);
        objGage.SetActive(false);
    }

    public void SetDownloadState()
    {
        objConfirm.SetActive(false);
        objGage.SetActive(true);
    }

    public void SetTotalSize(float size)
    {
        // Converts bytes to whole megabytes, truncating: 5,500,000 bytes is about 5.24 MB and
        // shows "5 MB".
        int sizeMB = (int)(size / 1024 / 1024);
        uiTotalMB.text = sizeMB.ToString() + " MB";
    }

    public void OKBtnClick()
    {
        bNewVersion = true;
    }

    public void DenyBtnClcik()
    {
        // 게임을 종료 한다
        Application.Quit();
        bNewVersion = false;
    }

    public bool IsShowDownloadingUI()
    {
        // An unassigned panel counts as hidden, so this is true only when at least one assigned
        // panel is active.
        bool IsOn1 = objConfirm != null ? objConfirm.activeSelf : false;
        bool IsOn2 = objGage != null ? objGage.activeSelf : false;
        return IsOn1 || IsOn2 ;
    }

    public void ShowImageTip()
    {
        StartCoroutine(_ShowImageTip());
    }

    System.Collections.IEnumerator _ShowImageTip()
    {
        // Loops until the component stops the coroutine. Each pass shows only the image at
        // imageIndex and advances the index with wrap-around (with three images: 0, 1, 2, 0...).
        // It then clears the tip label and waits ten seconds.
        while (true)
        {
            if(uiImage != null)
            {
                for (int i = 0; i < uiImage.Length; ++i)
                {
                    if (uiImage[i] != null)
                        uiImage[i].SetActive(i == imageIndex);
                }
                if (++imageIndex >= uiImage.Length)
                {
                    imageIndex = 0;
                }
            }
            if (uiTip != null)
            {
                uiTip.text = "";
            }

            yield return new WaitForSeconds(SHOW_TIP_DELAY);
        }
    }
}
