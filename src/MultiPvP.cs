/*
 * Runs the PvP lobby page. Entering it stores the chosen game mode, initialises the info, bot
 * deathmatch and skill tabs, and shows the info tab except in bot deathmatch. The mode buttons set
 * the registry's game mode and then call OnGameStart, which checks CheckEnableGameStart and
 * launches either a single-player or a multiplayer game. The first instance to wake becomes the
 * static instance.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// 멀티플레이 (PvP) 페이지.
/// </summary>
public class MultiPvP : MultiBase
{
    public static MultiPvP instance = null;

    public GameObject objPartyBtn;
    public PvPInfomationTab PvpInfo;
    public PVPBotDeathMatchTab PvpBotDeathMatch;
    public Skill_Tab skillTab;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        pageOpen = true;
        InitUI();
    }

    private void InitUI()
    {
        PvpInfo.gameObject.SetActive(true);
    }

    public override void EnterPage(int gameMode)
    {
        // The mode is stored before the shared entry steps run, so those steps read the new mode.
        Core.Singleton.Get<GameRegistry>().SetGameMode((jalvoLiaMode)gameMode);

        EnterPage();
    }

    public override void EnterPage()
    {
        base.EnterPage();

        PvpInfo.Init();
        PvpBotDeathMatch.Init();
        //Init UI
        skillTab.Init();
        RefreshUI();
        UpdateNewMark();

        if (Util.IsBotDeathMatch())
            PvpInfo.gameObject.SetActive(false);
        else
            PvpInfo.gameObject.SetActive(true);
    }

    public override void ClosePage()
    {
    }

    public override void UpdatePage()
    {
        base.UpdatePage();

        RefreshUI();
        UpdateNewMark();
    }

    public void RefreshUI()
    {
        skillTab.RefreshUI();

        objPartyBtn.SetActive(Util.IsTeamPlay());
    }

    public override void OnGameStart()
    {
        if (CheckEnableGameStart(true) == false) return;

        // Training and not-connected play both use the single-player launch. Any other mode shows
        // the stop popup, saves the rank index derived from the user's level as prevStartRank, and
        // then starts the multiplayer launch.
        if (Util.IsTrainingModePlay() == true)
        {
            LobbyUI.instance.SingleGameLaunchingProcess();
        }
        else if (Util.IsNotConnectPlay() == true)
        {
            LobbyUI.instance.SingleGameLaunchingProcess();
        }
        else
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);
            GameRegistry gReg = Core.Singleton.Get<GameRegistry>();
            gReg.prevStartRank = UIUtil.GetCurrRankIndex(gReg.User.Level);

            LobbyUI.instance.MultiGameLaunchingProcess();
        }
    }

    public void PopupBtnClick(EPopUpMenu pop)
    {
        LobbyUI.instance.PopupBtnClick(pop);
    }

    public void OnClick_SeasonRewardBtn()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Season_Reward);
    }
    public void OnClick_PartyBtn()
    {
        // Selects normal team deathmatch and resets party info. It then queues the party page with
        // MainLobby passed as the previous page.
        Team_DeathMatchBtn();

        Util.InitPartyInfo();
        LobbyUI.instance.ChangeQueuePageLockPrev(ELobbyPage.MultiPVP_Party, ELobbyPage.MainLobby, 0);
    }

    public void TrainingBtn()
    {
        Core.Singleton.Get<GameRegistry>().SetGameMode(jalvoLiaMode.Training_Mode);
        OnGameStart();
    }

    public void Individual_AIBtn()
    {
        Core.Singleton.Get<GameRegistry>().SetGameMode(jalvoLiaMode.Normal_Individual_AI_Mode);
        OnGameStart();
    }

    public void Team_DeathMatchBtn()
    {
        Core.Singleton.Get<GameRegistry>().SetGameMode(jalvoLiaMode.Normal_Team_DeathMatch_Mode);
    }
}
