/*
 * Drives the lobby's multiplayer mode-selection page. Each mode button's widgets are looked up
 * once in Awake. After that, Update re-runs CheckEnableMode about once a second, and
 * CheckEnableMode puts the ranked team deathmatch button into its disabled view.
 * RefreshUI_RankMatch combines a server result code with the season-reset state from
 * CheckSeasonReset to switch that button between its on and off views and to fill in season time
 * and tier. ChangeTargetModePage gates navigation to other lobby pages, and the unit labels for
 * remaining time are static strings shared by every instance.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

public class MultiMode : LobbyPage
{
    [System.Serializable]
    public class UI_MultiModeInfo : ControlHelper
    {
        [HideInInspector]
        public UIButton button;
        [HideInInspector]
        public GameObject on;
        [HideInInspector]
        public GameObject off;
        [HideInInspector]
        public GameObject off_UnablePlay;
        [HideInInspector]
        public GameObject off_SeasonReset;
        [HideInInspector]
        public GameObject event_Tag;
        [HideInInspector]
        public UILabel season_RemainTime;
        [HideInInspector]
        public UILabel seasonReset_Minute;
        [HideInInspector]
        public UISprite tier_Icon;
        [HideInInspector]
        public UILabel tier_Score;

        /// <summary>
        /// Resolves widgets by child path under mainGO. The season-reset and tier widgets are
        /// looked up relative to on, off and off_SeasonReset, so those must resolve first. An
        /// exception ends the lookups early and leaves the remaining fields null.
        /// </summary>
        public override void Init()
        {
            bUseLog = false;
            try
            {
                button = mainGO.GetComponent<UIButton>();
                on = GetUIGameObject(mainGO, "Bg/On");
                off = GetUIGameObject(mainGO, "Bg/Off");
                off_UnablePlay = GetUIGameObject(off, "UnablePlay");
                off_SeasonReset = GetUIGameObject(off, "SeasonReset");
                
                event_Tag = GetUIGameObject(on, "Tag_Event");
                season_RemainTime = GetUIControl<UILabel>(on, "Time_Txt");
                seasonReset_Minute = GetUIControl<UILabel>(off_SeasonReset, "Time_Txt");
                tier_Icon = GetUIControl<UISprite>(on, "Score/Tier_Icon");
                tier_Score = GetUIControl<UILabel>(on, "Score/Score_Txt");
            }
            catch (System.Exception e)
            {
            }
        }
    }

    /// <summary>
    /// Indexed by (int)jalvoLiaMode - 1, so element order must follow the enum values starting at 1.
    /// </summary>
    public MultiMode.UI_MultiModeInfo[] uiMultiModeInfo;

    private float updateTime = 0f;


    void Awake()
    {
        pageOpen = true;

        // Null slots are skipped, so the array can hold gaps for modes that have no button.
        for (int i = 0; i < uiMultiModeInfo.Length; i++)
        {
            if (uiMultiModeInfo[i] != null)
            {
                uiMultiModeInfo[i].Init();
            }
        }

        // The unit labels are read from the language table once. The day and hour labels get a
        // trailing space so the assembled text reads number, unit, space, next number.
        day_text = Util.GetStringLanguageTable(9060) + " ";
        hour_text = Util.GetStringLanguageTable(9061) + " ";
        min_text = Util.GetStringLanguageTable(9062);
    }

    public override void EnterPage()
    {
        base.EnterPage();
        // Clearing the registry's game mode on entry leaves no mode selected until the player
        // picks one.
        Core.Singleton.Get<GameRegistry>().SetGameMode(jalvoLiaMode.None);
        CheckEnableMode();
    }

    public void Update()
    {
        // Accumulates frame time so CheckEnableMode runs roughly once per second. Resetting to
        // zero drops any overshoot: frames summing to 1.03 s restart the count at 0, not 0.03.
        updateTime += Time.deltaTime;
        if (updateTime >= 1f)
        {
            updateTime = 0f;
            CheckEnableMode();
        }        
    }

    private void CheckEnableMode()
    {
        {
            // The slot from GetUI_MultiModeInfo is used without a null check, so the ranked team
            // deathmatch slot must exist in the array.
            var uiModeInfo = GetUI_MultiModeInfo(jalvoLiaMode.Rank_Team_DeathMatch_Mode);
            uiModeInfo.button.enabled = false;
            uiModeInfo.on.SetActive(false);
            uiModeInfo.off.SetActive(true);
        }
    }

    private UI_MultiModeInfo GetUI_MultiModeInfo(jalvoLiaMode gameMode)
    {
        try
        {
            // Enum value 1 maps to slot 0; jalvoLiaMode.None or a value past the array end returns
            // null, so callers must handle null.
            return uiMultiModeInfo[(int)gameMode - 1];
        }
        catch(System.Exception e) { return null; }
    }

    private void RefreshUI_RankMatch(CEP_RESULT errorCode)
    {
        // SUCCESS and FAILED_Not_SeasonTime both count as playable; any other code leads to the
        // off view.
        bool bEnableMode = (errorCode == CEP_RESULT.SUCCESS || errorCode == CEP_RESULT.FAILED_Not_SeasonTime);
        try
        {
            UI_MultiModeInfo uiModeInfo = GetUI_MultiModeInfo(jalvoLiaMode.Rank_Team_DeathMatch_Mode);
            var bHotTimeEvent = Core.Singleton.Get<GameRegistry>().isHotTimeList[EHotTimeType.PVPMode];
            uiModeInfo.event_Tag.SetActive(bHotTimeEvent);

            // Cleared up front so no stale remaining time stays visible when the mode ends up
            // disabled or in reset.
            uiModeInfo.season_RemainTime.text = string.Empty;
            // CheckSeasonReset sets the reset view first. Only when no reset is in progress do the
            // result-based states below overwrite the button and the on/off objects.
            bool isSeasonReset = CheckSeasonReset(uiModeInfo);
            if (isSeasonReset == false)
            {
                uiModeInfo.button.enabled = bEnableMode;
                uiModeInfo.on.SetActive(bEnableMode);
                uiModeInfo.off.SetActive(!bEnableMode);
                if (bEnableMode == true)
                {
                    int day, hour;
                    int min = 0;
                    Util.GetPvPSeasonRemainTime(out day, out hour, out min);                    
                    // For 3 days, 4 hours and 25 minutes this gives 3, the day label, 4, the hour
                    // label, 25 and the minute label.
                    uiModeInfo.season_RemainTime.text = day.ToString() + day_text + hour.ToString() + hour_text + min.ToString() + min_text;

                    var user = Core.Singleton.Get<GameRegistry>().User;
                    uiModeInfo.tier_Icon.spriteName = UIUtil.GetCurrRankTierIcon((int)user.EloPointPVP, PopPvPUserInfo.PvP_MyInfo.EloRankingPVP);
                    uiModeInfo.tier_Score.text = user.EloPointPVP.ToString() + " PT";
                }
            }            
        }
        catch (System.Exception e)
        {
        }
    }

    /// <summary>
    /// While the season-reset step is InProgress, shows the reset sub-view with minutes left and
    /// returns true. Otherwise it shows the on view, prepares the unable-to-play sub-view under
    /// off, and returns false.
    /// </summary>
    private bool CheckSeasonReset(MultiMode.UI_MultiModeInfo uiModeInfo)
    {
        var sfmgr = Core.Presenter.Get<SFManager>();

        bool isSeasonReset = (sfmgr.SeasonResetProgress == ESeasonResetStep.InProgress);
        uiModeInfo.button.enabled = !isSeasonReset;
        uiModeInfo.on.SetActive(!isSeasonReset);
        uiModeInfo.off.SetActive(isSeasonReset);
        uiModeInfo.off_UnablePlay.SetActive(!isSeasonReset);
        uiModeInfo.off_SeasonReset.SetActive(isSeasonReset);
        if (isSeasonReset)
        {
            // Counts against local time to the season end date. 90.7 minutes left gives 90, and 30
            // seconds left gives 0. A date already passed gives 1.
            System.TimeSpan tSpan = sfmgr.SeasonInfo.endDate - System.DateTime.Now;
            int remainTime = 0;
            if (tSpan.TotalSeconds > 0.0)
            {
                remainTime = (int)tSpan.TotalMinutes;
            }
            else
            {
                remainTime = 1;
            }

            string resultText = Util.GetIntLanguageTable(9158, remainTime);
            uiModeInfo.seasonReset_Minute.text = resultText;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The party page resets party info before it opens. The PvP page is not opened when
    /// Util.CheckSeasonResetTime reports a reset. Other pages open directly, with modeInfoIndex
    /// passed through.
    /// </summary>
    public void ChangeTargetModePage(ELobbyPage pageEnum, int modeInfoIndex)
    {
        if (pageEnum == ELobbyPage.MultiPVP_Party)
        {
            Util.InitPartyInfo();
        }
        else if (pageEnum == ELobbyPage.MultiPVP)
        {
            bool isSeasonReset = Util.CheckSeasonResetTime(false);
            if (isSeasonReset == true)
                return;
        }
        LobbyUI.instance.ChangeTargetPage(pageEnum, modeInfoIndex);
    }

    /// <summary>
    /// Static, so the labels loaded by one instance's Awake are shared by all instances.
    /// </summary>
    private static string day_text = string.Empty;
    private static string hour_text = string.Empty;
    private static string min_text = string.Empty;
}
