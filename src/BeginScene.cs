using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Scenes;
using Assets.Scripts.Utility;

/// <summary>
/// Controller of the Begin scene: intro, terms, SDK set-up and sign-in, version and server
/// addresses, login, the player's lobby data, then the first scene transition.
/// </summary>
public class BeginScene : ScenePresenter
{
    // Set by the login when the account is waiting for its withdrawal.
    public bool isWaitingDropOut;

    private bool _introDone;
    private bool _termsAgreed;
    private bool _noticeClosed;

    public override void Initialize()
    {
        // The web chain on the persistent root, each part finding the one it calls.
        Core.Presenter.Get<WebProtocols>().Initialize();
        Core.Presenter.Get<SFManager>().Initialize();
        Core.Presenter.Get<PluginManager>().Initialize();

        Core.Presenter.Get<PluginManager>().CheckSettingFile();
        StartCoroutine(_Boot());
    }

    public override void Release()
    {
        StopAllCoroutines();
    }

    public void OnComplete_PlayIntro()
    {
        _introDone = true;
    }

    public void OnClick_Agree_433_Terms_Button()
    {
        Core.Presenter.Get<PluginManager>().CompleteCheckTerms();
        _termsAgreed = true;
    }

    public void OnClick_Close_433_Notice_UI()
    {
        _noticeClosed = true;
    }

    /// <summary>
    /// Removes the boot's own objects before the game restarts from the Begin scene.
    /// </summary>
    public void DestoryObjs()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }

    private IEnumerator _Boot()
    {
        Intro intro = FindObjectOfType<Intro>();
        if (intro != null)
        {
            intro.PlayIntro_Movie();
            while (!_introDone)
                yield return null;
        }

        Pop_Terms terms = FindObjectOfType<Pop_Terms>();
        if (!ClientFileManager.Data.completeCheckTerms && terms != null)
        {
            terms.EnterPopUp();
            while (!_termsAgreed)
                yield return null;
        }

        yield return StartCoroutine(_SignIn());

        UI_BeforeLoadBundle beforeLoad = Core.Presenter.Get<UI_BeforeLoadBundle>();
        beforeLoad.Start_LoadWaitUI(Util.GetStringLanguageTable(10045), false);

        WebProtocols protocols = Core.Presenter.Get<WebProtocols>();
        bool success = false;

        yield return StartCoroutine(protocols.CheckVersion(bSuccess => success = bSuccess));
        if (!success)
        {
            _Fail();
            yield break;
        }

        yield return StartCoroutine(protocols.GetGameServerIPInfo(bSuccess => success = bSuccess));
        if (!success)
        {
            _Fail();
            yield break;
        }

        yield return StartCoroutine(_PatchAssetBundles());

        yield return StartCoroutine(protocols.LoginRequest_NEW(bSuccess => success = bSuccess));
        if (success && isWaitingDropOut)
        {
            // The player comes back, so the pending withdrawal is cancelled and the login repeated.
            yield return StartCoroutine(Core.Presenter.Get<SFManager>().Cancel_DropOut(bSuccess => success = bSuccess));
            isWaitingDropOut = false;
            if (success)
                yield return StartCoroutine(protocols.LoginRequest_NEW(bSuccess => success = bSuccess));
        }
        if (!success)
        {
            _Fail();
            yield break;
        }

        Pop_NoticeBoard notice = FindObjectOfType<Pop_NoticeBoard>();
        if (notice != null)
        {
            // The notices show without the wait UI, which their closing brings back.
            beforeLoad.End_LoadWaitUI();
            notice.EnterPopUp(Core.Presenter.Get<ResourceManager>().GetVersionServerURL() + "notice.aspx", true);
            while (!_noticeClosed)
                yield return null;
        }

        SFManager sfManager = Core.Presenter.Get<SFManager>();
        yield return StartCoroutine(sfManager.RefreshLobbyData(bSuccess => success = bSuccess));
        if (success)
        {
            // The equipped sets make the player's character and mercenaries (the lobby players).
            yield return StartCoroutine(sfManager.GetEquipInfo(bSuccess => success = bSuccess));
        }
        if (success)
        {
            // The skills chosen for a match, which the master's equipped set keeps, counted from the items held.
            yield return StartCoroutine(protocols.GetSkillEquipInfo(Core.Singleton.Get<GameRegistry>().User.USN, bSuccess => success = bSuccess));
            Core.Singleton.Get<GameRegistry>().InitUserItemSkill(Core.Singleton.Get<GameRegistry>().User, null, false);
        }
        if (success)
        {
            // Today's attendance calendar, which the lobby shows on entering.
            yield return StartCoroutine(protocols.GetAttendanceInfo(Core.Singleton.Get<GameRegistry>().User.USN, bSuccess => success = bSuccess));
            // And the consecutive-attendance event's, while one runs; its popup follows the calendar.
            Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
            if (success && user.attendance_event_no != 0)
                yield return StartCoroutine(protocols.GetAttendanceContinueInfo(user.USN, user.attendance_event_no, bSuccess => { }));
        }
        if (success)
        {
            // The store's prices and offers, which the market and the buy popups read.
            yield return StartCoroutine(sfManager.GetStoreList(0, bSuccess => success = bSuccess));
            // The hot times running, which the PvP card shows; with none running there is no list.
            if (success)
                yield return StartCoroutine(sfManager.Read_Hot_Time(bSuccess => { }));
        }
        if (success)
        {
            // The running events and the player's progress in them, which matches and buys count.
            yield return StartCoroutine(protocols.GetEventMissionList(bSuccess => success = bSuccess));
            if (success)
                yield return StartCoroutine(MissionCore.instance.Get(eMissionManager.EventMission).Refresh(false, bSuccess => success = bSuccess));
        }
        if (success)
        {
            // The friends, whose online state the lobby asks the lobby server for on connecting;
            // a player without friends gets no list.
            yield return StartCoroutine(sfManager.FriendList(Assets.Scripts.User.FriendTab.Normal, bSuccess => { }));
        }
        if (!success)
        {
            _Fail();
            yield break;
        }

        beforeLoad.End_LoadWaitUI();

        if (Util.IsNewUser())
        {
            // A new account names itself first; the accepted name saves step 10000, the tutorial follows.
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Nickname);
            while (!PopNickname.instance.bUserInputted)
                yield return null;
        }

        sfManager.IsNeedTutorial = !Util.IsAllTutorialCompleted();
        Core.PushCommand(new TransitionSceneCommand(sfManager.IsNeedTutorial ? "Tutorial" : "Lobby"));
    }

    /// <summary>
    /// Starts the platform SDKs (a guest links its account to either later on) and signs in with
    /// the platform used last time; a guest account when there is none or it fails.
    /// </summary>
    private IEnumerator _SignIn()
    {
        PluginManager plugin = Core.Presenter.Get<PluginManager>();
        eLoginType loginType = (eLoginType)ClientFileManager.Data.lastLoginType;

        bool initDone = false;
        bool initSuccess = false;
        SDK_Initializer initializer = gameObject.GetComponent<SDK_Initializer>();
        if (initializer == null)
            initializer = gameObject.AddComponent<SDK_Initializer>();
        StartCoroutine(initializer.Start_SDK_Initializer(new List<eLoginType> { eLoginType.TYPE_GOOGLE, eLoginType.TYPE_FACEBOOK }, (bSuccess, message) =>
        {
            initSuccess = bSuccess;
            initDone = true;
        }));
        while (!initDone)
            yield return null;

        if (loginType == eLoginType.TYPE_GOOGLE || loginType == eLoginType.TYPE_FACEBOOK)
        {
            bool loginDone = false;
            bool loginSuccess = false;
            if (initSuccess)
            {
                plugin.Request_PlatformLogin(loginType, (type, bSuccess, message) =>
                {
                    loginSuccess = bSuccess;
                    loginDone = true;
                });
                while (!loginDone)
                    yield return null;
            }

            if (!loginSuccess)
                loginType = eLoginType.TYPE_GUEST;
        }
        else
        {
            loginType = eLoginType.TYPE_GUEST;
        }

        plugin.SetAccountInfo(loginType);
        plugin.SetLastLoginType(loginType);
    }

    /// <summary>
    /// With asset bundles in use, reads the patch's control file and, when bundles are missing from
    /// the cache, downloads them once the player has agreed on the download screen.
    /// </summary>
    private IEnumerator _PatchAssetBundles()
    {
        ResourceManager resourceManager = Core.Presenter.Get<ResourceManager>();
        if (!resourceManager.UseAssetBundle)
            yield break;

        yield return StartCoroutine(resourceManager.Initialize());

        DownloadUI download = DownloadUI.instance;
        if (resourceManager.DownloadSize <= 0 || download == null)
            yield break;

        Core.Presenter.Get<UI_BeforeLoadBundle>().End_LoadWaitUI();
        download.SetTotalSize(resourceManager.DownloadSize);
        download.SetNewVersionState();
        while (!download.bNewVersion)
            yield return null;

        download.SetDownloadState();
        download.ShowImageTip();
        yield return StartCoroutine(resourceManager.PatchAssetBundles(download));
        download.gameObject.SetActive(false);
        Core.Presenter.Get<UI_BeforeLoadBundle>().Start_LoadWaitUI(Util.GetStringLanguageTable(10045), false);
    }

    private void _Fail()
    {
        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(Util.GetStringLanguageTable(10000));
    }
}
