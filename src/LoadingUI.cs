/*
 * Loading screen that persists across scene loads. SetShow activates it, resets the gauge and
 * picks a random image from the current battle info and a random tip from the current mode info.
 * It then ends the separate load-wait UI. Progress updates the gauge only while the screen is
 * active, and both methods swallow every exception.
 */
using UnityEngine;
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

public class LoadingUI : MonoBehaviour
{
    //---------------------------------
    // 로딩 화면
    //---------------------------------
    public UISprite uiImage;
    public UILabel uiTip;
    public UISprite uiLoadingGage;
    public UILabel uiLoadingPercent;

    public static LoadingUI loadingUI = null;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The null-conditional skips the destroy when no lobby UI instance exists.
        Destroy(LobbyUI.instance?.gameObject);
    }

    public void SetShow()
    {
        gameObject.SetActive(true);
        Progress(0);
        try
        {
            GameRegistry DataManager = Core.Singleton.Get<GameRegistry>();
            dfBattleInfo rm = DataManager.BattleRoom.DFBattleInfo;
            dfModeInfo modeInfo = Util.GetCurrModeInfo();
            // With no battle info in training mode, factory item 3901 supplies the image list
            // instead.
            if (rm == null && Util.IsTrainingModePlay())
                rm = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfBattleInfo>(3901);
            if (rm.loadingImageName.Length > 0)
            {
                // Integer Random.Range excludes the upper bound, so the index is always a valid
                // element.
                int lod = UnityEngine.Random.Range(0, rm.loadingImageName.Length);
                uiImage.spriteName = rm.loadingImageName[lod];

            }
            else
            {
                uiImage.spriteName = "";
            }

            if (modeInfo.loadingTipDescIndex.Length > 0)
            {
                int index = UnityEngine.Random.Range(0, modeInfo.loadingTipDescIndex.Length);
                uiTip.text = Util.GetStringLanguageTable(modeInfo.loadingTipDescIndex[index]);
            }
            else
            {
                uiTip.text = "";
            }
            
            // Reached only if nothing above threw; an exception skips this call and leaves
            // whatever was already set.
            Core.Presenter.Get<UI_BeforeLoadBundle>().End_LoadWaitUI();     
        }
        catch 
        {
        }
    }
    public void Progress(float percent)
    {
        try
        {
            if (gameObject.activeSelf)
            {
                // percent runs 0 to 100: 57.8 fills 0.578 and shows "57 %" because the cast
                // truncates.
                uiLoadingGage.fillAmount = percent / 100f;
                uiLoadingPercent.text = ((int)percent) + " %";
            }
        }
        catch
        {

        }
    }
    public static bool IsShow() { return loadingUI != null && loadingUI.gameObject.activeSelf; }
}
