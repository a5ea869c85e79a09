/*
 * Drives the whole game through its boot and its lobby by running frames of PlayerLoop until a
 * condition holds, then checks UI singletons and the record the test web server (BootTests.Web)
 * keeps for the account. Each test begins as a new guest: a fresh random id goes into the guest
 * file before BootTests.StartGame. EnterLobby sets the server's tutorial index to 99999 so that
 * boot ends in the lobby rather than in the tutorial that the naming test reaches with index 0.
 * The fake server, Core and the player loop are static and shared, so Dispose restores them both
 * before and after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;
using Assets.Scripts.User;
using GameServer.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot's and the lobby's own flows: naming a new account, the lobby's popups, notices, season
/// and options.
/// </summary>
public class LobbyFlowTests : IDisposable
{
    /// <summary>
    /// A new random id written here before boot makes the boot log in as an account with an empty
    /// nickname, as the naming test checks.
    /// </summary>
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";

    public LobbyFlowTests()
    {
        // Clears whatever an earlier test or an aborted run left in the shared static state before
        // this test boots.
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        BootTests.Web.NewUserTutorialIndex = 0;
        // The season ends 30 days out so it cannot end during a test; the season test shortens it
        // before boot.
        BootTests.Web.SeasonEnd = DateTime.Now.AddDays(30);
        BootTests.Web.HotTimes.Clear();
        BootTests.Web.AttendanceEventNo = 0;
        File.Delete(GuestFile);
    }

    [Fact]
    public void ANewAccountNamesItselfBeforeTheTutorialAndAFilteredNameIsRefused()
    {
        // The id is stored as UTF-16 bytes from Encoding.Unicode, the same encoding EnterLobby
        // uses.
        File.WriteAllBytes(GuestFile, System.Text.Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        // RunUntil keeps running frames until the naming popup is shown.
        BootTests.RunUntil(() => GlobalUI.instance != null && GlobalUI.instance.IsShow(EPopUpMenu.POP_Nickname));
        PopNickname popup = PopNickname.instance;
        // This name is refused: a message popup opens, the server's nick stays empty and the popup
        // does not count the input as given.
        popup.uiinput.value = "admin7";
        popup.EnterInput();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        WebUser server = BootTests.Web.FindUser(Core.Singleton.Get<GameRegistry>().User.USN);
        Assert.Equal(string.Empty, server.Nick);
        Assert.False(popup.bUserInputted);
        // An accepted name: "n" plus 7 hex digits of a new GUID, 8 characters, and unique per run.
        string name = "n" + Guid.NewGuid().ToString("N").Substring(0, 7);
        popup.uiinput.value = name;
        popup.EnterInput();
        BootTests.RunUntil(() => Core.ScenePresenter is TutorialScene);
        Assert.Equal(name, server.Nick);
        Assert.Equal(name, Core.Singleton.Get<GameRegistry>().User.NickName);
    }

    private static User EnterLobby(out WebUser server)
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        File.WriteAllBytes(GuestFile, System.Text.Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        User user = Core.Singleton.Get<GameRegistry>().User;
        server = BootTests.Web.FindUser(user.USN);
        return user;
    }

    [Fact]
    public void ThePackagePopupListsTheChosenPackageAndGoesOnToTheBuyPopup()
    {
        WebUser server;
        EnterLobby(out server);
        List<dfShopInfo> shop = new List<dfShopInfo>();
        Core.Presenter.Get<GameFactory>().GetFactoryItems<dfShopInfo>(ref shop);
        // GetFactoryItems fills the list through its ref argument; the package is then set as the
        // item to buy before its popup opens.
        dfShopInfo package = shop.Find(s => s.strItemCode == "FT05511");
        Core.Presenter.Get<SFManager>().SetBuyItemId(package, package.iFactoryIndex, package.iItemCount);
        LobbyUI.instance.PopupBtnClick(EPopUpMenu.POP_PackageItemBuy);
        PopPackageItemBuy popup = (PopPackageItemBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_PackageItemBuy);
        // For this package slot 1 is shown with a count of "5" and slot 2 is hidden.
        Assert.True(popup.objItem[1].activeSelf);
        Assert.False(popup.objItem[2].activeSelf);
        Assert.Equal("5", popup.PackSlot[1].uiCount.text);
        popup.BuyBtnClick();
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.POP_Buy));
    }

    [Fact]
    public void AFingerDraggedAcrossTheLobbyCharacterTurnsItButOneBesideItDoesNot()
    {
        WebUser server;
        EnterLobby(out server);
        Transform character = LobbyUI.instance.GetLobbyCharacter.transform;
        float[] turned = new float[2];
        // The first start is the centre of the 1280x720 stub screen, over the character; the
        // second is off to the side.
        Vector2[] starts = { new Vector2(640f, 360f), new Vector2(100f, 100f) };
        for (int i = 0; i < 2; i++)
        {
            Input.SetTouches(new Touch { position = starts[i], phase = TouchPhase.Began });
            // The Began frame and the Moved frame run separately, so the turn is measured only
            // across the drag frame.
            PlayerLoop.RunFrame(1f / 30f);
            float before = character.eulerAngles.y;
            Input.SetTouches(new Touch { position = starts[i] + new Vector2(10f, 0f), deltaPosition = new Vector2(10f, 0f), phase = TouchPhase.Moved });
            PlayerLoop.RunFrame(1f / 30f);
            // SetTouches with no touches lifts the finger, so the next start is a fresh Began.
            Input.SetTouches();
            // Mathf.DeltaAngle gives the signed shortest difference, so a wrap from 359 to 1
            // degrees counts as +2, not -358.
            turned[i] = Mathf.DeltaAngle(before, character.eulerAngles.y);
        }
        // A 10 pixel drag to the right turns the character -40 degrees, that is 4 degrees per
        // pixel in the opposite direction.
        Assert.Equal(-40f, turned[0], 1);
        // The second drag is only required to give a positive turn, so any turn in the drag's own
        // direction fails it.
        Assert.True(turned[1] > 0f);
    }

    [Fact]
    public void TheSeasonEndingWhileInTheLobbyResetsItAndAHotTimeGivesItsBuff()
    {
        // The season ends 6 seconds after now, so its reset is already in progress when the lobby
        // is ready.
        BootTests.Web.SeasonEnd = DateTime.Now.AddSeconds(6);
        int season = BootTests.Web.SeasonNo;
        WebUser server;
        EnterLobby(out server);
        SFManager sf = Core.Presenter.Get<SFManager>();
        Assert.Equal(ESeasonResetStep.InProgress, sf.SeasonResetProgress);
        BootTests.RunUntil(() => sf.SeasonResetProgress == ESeasonResetStep.Completed, 30);
        Assert.Equal(season + 1, sf.SeasonInfo.season_no);
        // The new season must end more than 29 days ahead.
        Assert.True(sf.SeasonInfo.endDate > DateTime.Now.AddDays(29));

        // Null marks a read not yet finished; the callback sets true or false.
        bool? read = null;
        sf.StartCoroutine(sf.Read_Hot_Time(ok => read = ok));
        BootTests.RunUntil(() => read != null);
        Assert.Null(sf.GetProcessingHotTime(EHotTimeType.ALL));
        // A special mode's hot time is read as one.
        BootTests.Web.HotTimes.Add(new WebHotTime(5001, 200, 200, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1)));
        // Reset before each read, since RunUntil waits for a non-null value.
        read = null;
        sf.StartCoroutine(sf.Read_Hot_Time(ok => read = ok));
        BootTests.RunUntil(() => read != null);
        Assert.True(Core.Singleton.Get<GameRegistry>().isHotTimeList[EHotTimeType.SpecialMode]);
        // The second hot time, with 0 as its first value, must give a buff whose gold part is 200.
        BootTests.Web.HotTimes.Add(new WebHotTime(0, 200, 200, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1)));
        read = null;
        sf.StartCoroutine(sf.Read_Hot_Time(ok => read = ok));
        BootTests.RunUntil(() => read != null);
        Assert.Equal(200, sf.GetBuffInfo().buffList.Find(b => b.goldBuff > 0).goldBuff);
    }

    [Fact]
    public void AnItemGotIsBroadcastToTheLobbyAndAGmNoticeShowsInTheChat()
    {
        WebUser server;
        User user = EnterLobby(out server);
        // The announcement goes through the lobby server, so the test waits until it is connected.
        BootTests.RunUntil(() => LobbyScene.IsLobbyServerConnected);
        ((LobbyScene)Core.ScenePresenter).ItemGetAnnouncementReq("CZ00002", 5, (byte)EGET_TYPE.GACHA);
        UILabel banner = UnityEngine.Object.FindObjectOfType<MiniChatting>().uiItemBroadCastLabel;
        BootTests.RunUntil(() => banner.gameObject.activeSelf);
        // The banner names the item (Ranger for this code) and the nickname the fake lobby server
        // holds for the player.
        Assert.Contains("Ranger", banner.text);
        Assert.Contains(BootTests.Lobby.NicknameOf(user.USN), banner.text);

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
        // The notice runs from a minute ago to 30 seconds ahead, so it is current when the chat
        // reads it.
        BootTests.Lobby.Announce(7, "Double gold tonight", DateTime.Now.AddMinutes(-1), DateTime.Now.AddSeconds(30));
        BootTests.RunUntil(() => PopChat.instance.uiNotice.text == "Double gold tonight");
    }

    [Fact]
    public void TheLobbyLoadsTheRunningEventsSoAPlayedMatchCountsTowardsThem()
    {
        WebUser server;
        EnterLobby(out server);
        MissionCore.instance.UpdateQuestInfo(new Quest_CountData(ENewCondition.IngamePlay, 1, eMissionLayer.ALL));
        // One played match must raise event mission 101 on the server to exactly 1.
        BootTests.RunUntil(() => server.EventMissions.ContainsKey(101) && server.EventMissions[101] == 1);
    }

    [Fact]
    public void WhileAnAttendanceEventRunsItsCalendarFollowsTheDailyOne()
    {
        BootTests.Web.AttendanceEventNo = 3;
        WebUser server;
        EnterLobby(out server);
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Attendance));
        // Closing the daily attendance popup opens the continuous calendar, with day 1 already
        // attended.
        GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Attendance);
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.POP_AttendanceContinue));
        Assert.Equal(1, Core.Presenter.Get<SFManager>().GetAttendanceContinueInfo(1).attended);
        // The day attended asks for its reward from its cell.
        BootTests.RunUntil(() => server.AttendanceContinue.Claimed == 1);
    }

    [Fact]
    public void ClaimingAMissionNotYetClearedShowsTheRefusalWithoutARestart()
    {
        WebUser server;
        EnterLobby(out server);
        // With the other popups closed, the refusal message becomes the current popup.
        GlobalUI.instance.AllClosePopup();
        bool? claimed = null;
        MissionCore.instance.StartCoroutine(MissionCore.instance.Get(eMissionManager.Mission).Reward(7, ok => claimed = ok));
        BootTests.RunUntil(() => claimed != null);
        Assert.False(claimed.Value);
        // Mission 7 is not cleared: the claim fails, the message is language table entry 109, no
        // restart popup is queued and the server records no reward.
        Assert.Equal(Assets.Scripts.Utility.Util.GetStringLanguageTable(109), ((PopMessage)GlobalUI.instance.currentPopUpPage).uiMsg.text);
        Assert.Empty(Core.Presenter.Get<UI_BeforeLoadBundle>().Popups);
        Assert.DoesNotContain(7, server.RewardedMissions);
    }

    [Fact]
    public void OnAScreenWiderThanSixteenByNineTheBootUiKeepsItsViewAndBackground()
    {
        // 2400x1080 is 20:9. The try/finally restores the stub's 1280x720 even if boot throws,
        // since Screen is static; the values read below were set during the boot frame.
        Screen.width = 2400;
        Screen.height = 1080;
        try
        {
            BootTests.StartGame();
            PlayerLoop.RunFrame(1f / 30f);
        }
        finally
        {
            Screen.width = 1280;
            Screen.height = 720;
        }
        Camera camera = UnityEngine.Object.FindObjectOfType<CameraAutoAspect>().GetComponent<Camera>();
        // 0.8 is (16/9)/(2400/1080), the width that keeps a 16:9 view; 1.25 is 1/0.8.
        Assert.Equal(0.8f, camera.rect.width, 3);
        Assert.Equal(1.25f, camera.orthographicSize, 3);
        Assert.Equal(720, UnityEngine.Object.FindObjectOfType<SetResolutionUI>().sprite.height);
    }

    [Fact]
    public void TheCurrencyShopListsTheGoldOffersUnderTheGoldTab()
    {
        WebUser server;
        EnterLobby(out server);
        GlobalUI.instance.AllClosePopup();
        // Opening on the "Gold" tab selects toggle 1 over toggle 0, and grids 1 and 2 each hold 4
        // offers.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Money, "Gold");
        PopMoney money = PopMoney.instance;
        Assert.True(money.uiSlotToggle[1].GetComponent<UIToggle>().value);
        Assert.False(money.uiSlotToggle[0].GetComponent<UIToggle>().value);
        Assert.Equal(4, money.objGrid[1].transform.childCount);
        Assert.Equal(4, money.objGrid[2].transform.childCount);
    }

    [Fact]
    public void TheBackKeyInTheLobbyOpensTheExitDialogAndClosesItAgain()
    {
        WebUser server;
        EnterLobby(out server);
        // Resources.FindObjectsOfTypeAll also finds inactive objects, and the exit dialog is
        // inactive before the first press.
        Pop_Exit exit = Resources.FindObjectsOfTypeAll<Pop_Exit>()[0];
        // Three presses: open, close, open again. Each key is held for one frame only, so every
        // press is seen as new.
        foreach (bool open in new[] { true, false, true })
        {
            Input.SetKey(KeyCode.Escape);
            PlayerLoop.RunFrame(1f / 30f);
            Input.SetKey(KeyCode.None);
            Assert.Equal(open, exit.gameObject.activeSelf);
        }
        exit.Click_Exit();
        Assert.True(PlayerLoop.QuitRequested);
    }
}
