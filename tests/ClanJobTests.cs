/*
 * Clan and friend tests boot a new account into the lobby through LobbyJobTests.EnterLobby. They
 * then drive the game's pages by calling their button handlers, and wait with BootTests.RunUntil
 * until the client and the shared web server agree. Other players never run a client: Send puts
 * their numbered requests straight to the web server's Answer, and Account and SecondPlayer create
 * their accounts that way. Each test checks the server's WebClan and WebUser records alongside the
 * client's ClanUtil and page state. Dispose clears the server's clans and the client's static clan
 * data between tests, while _players keeps counting so that nicknames stay unique.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Clan;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using GameServer.Web;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The clan and friend jobs from a fresh guest account in the lobby; the second player is another
/// account of the web server whose client sends its requests straight to it.
/// </summary>
public class ClanJobTests : IDisposable
{
    /// <summary>
    /// The same guest file BootTests uses; deleted in Dispose so no test signs in with an earlier
    /// guest.
    /// </summary>
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";

    public ClanJobTests()
    {
        // Resetting before each test as well as after it clears whatever a failed earlier test
        // left behind.
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        BootTests.Web.NewUserTutorialIndex = 0;
        // Clans live on the static web server that every test shares, so they are cleared here;
        // ClanUtil.myClan is static client state and is reset with Init.
        BootTests.Web.Clans.Clear();
        ClanUtil.myClan.Init();
        File.Delete(GuestFile);
    }

    /// <summary>
    /// The game's own web client, not the server; BootTests.Web is the server.
    /// </summary>
    private static WebProtocols Web
    {
        get { return Core.Presenter.Get<WebProtocols>(); }
    }

    // The second player's client: a web request as its values, answered by the web server.
    internal static int Send(params object[] values)
    {
        // Names the values u1, u2 and so on in order: Send(16, 5, "User5") gives
        // "u1=16&u2=5&u3=User5", each value as its ToString text. The "result" field of the JSON
        // answer comes back as an int, which the tests compare with 1 where they expect the
        // request to go through.
        string query = string.Join("&", values.Select((v, i) => "u" + (i + 1) + "=" + v));
        return JObject.Parse(BootTests.Web.Answer("/USER/udata.aspx?" + query))["result"].Value<int>();
    }

    /// <summary>
    /// Static and never reset, so every name SecondPlayer gives during the run is distinct.
    /// </summary>
    private static int _players;

    // Another player's account, by a guest login of its client; its nickname is "User" and its number.
    internal static WebUser Account()
    {
        // A new Guid as the guest id makes a new account every time; its usn comes from the first
        // row of the JSON answer.
        string login = BootTests.Web.Answer("/USER/udata.aspx?u1=15&u2=G&u3=" + Guid.NewGuid().ToString("N"));
        WebUser other = BootTests.Web.FindUser(JObject.Parse(login)["rows"][0]["usn"].Value<long>());
        Send(16, other.Usn, "User" + other.Usn);
        return other;
    }

    // A second player: an account with a nickname of its own (the name and a number), holding the
    // gold to found a clan.
    private static WebUser SecondPlayer(string name)
    {
        WebUser other = Account();
        // Pre-increment, so the first call of the run, SecondPlayer("Rook"), gives "Rook1" and the
        // next call ends in 2.
        Send(16, other.Usn, name + ++_players);
        // Set directly on the server record; the client of this player never reads it.
        other.Gold = 10000;
        return other;
    }

    private static WebClan FoundClan(WebUser master, string name)
    {
        // Fails the test unless the server answers 1; the clan is then looked up by name on the
        // server.
        Assert.Equal(1, Send(206, master.Usn, name, "1_2_3_4"));
        return BootTests.Web.Clans.Find(c => c.Name == name);
    }

    // Boots into the lobby as the master of a clan whose other member is the second player.
    private static WebClan EnterOwnClan(out User user, out WebUser server, out WebUser other)
    {
        user = LobbyJobTests.EnterLobby(out server);
        // The master needs the same 10000 gold that SecondPlayer gives, so it can found the clan.
        server.Gold = 10000;
        WebClan clan = FoundClan(server, "Wolves");
        other = SecondPlayer("Rook");
        // The second player asks to join and the master's request then takes it in, so the clan
        // has two members before the page opens.
        Send(204, other.Usn, clan.Id);
        Send(215, clan.Id, server.Usn, other.Usn);
        // Waits until the client knows it has a clan and the clan page itself is active.
        OpenClanPage(() => ClanUtil.HasClan() && MainClan.instance.clanPage.gameObject.activeSelf);
        return clan;
    }

    private static void OpenClanPage(Func<bool> shown)
    {
        // Switches the lobby page, then runs frames until the caller's condition holds.
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainClan, 0);
        BootTests.RunUntil(shown);
    }

    private static string[] Rows(LobbyGrid grid)
    {
        // Texts of every UILabel under the grid, inactive ones included, so rows not yet shown
        // count as well; the tests match on these texts or on how many there are.
        return grid.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToArray();
    }

    private static string Message()
    {
        // Closing the popup after reading it makes the next call wait for a fresh message instead
        // of reading this one again.
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        string text = PopMessage.instance.uiMsg.text;
        GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Message);
        return text;
    }

    [Fact]
    public void AClanOfTheListTakesAJoinRequestThatTheJoinTabTakesBack()
    {
        User user = LobbyJobTests.EnterLobby(out WebUser server);
        WebClan clan = FoundClan(SecondPlayer("Rook"), "Wolves");
        // Waits until the clan list shows a row labelled "Wolves 1".
        OpenClanPage(() => MainClan_ListPage.instance != null && Rows(MainClan_ListPage.instance.uiScrollView.lobbyGrid).Contains("Wolves 1"));

        UIButton row = MainClan_ListPage.instance.uiScrollView.lobbyGrid.GetComponentInChildren<UIButton>(true);
        // Clicks the first row by running its button's onClick delegates directly.
        EventDelegate.Execute(row.onClick);
        BootTests.RunUntil(() => Rows(MainClan_ListPage.instance.uiScrollView.lobbyGrid).Contains("Wolves 1 (requested)"));
        // The server now holds exactly one join request, from this user.
        Assert.Equal(new[] { (long)user.USN }, clan.JoinRequests);

        // A second click on the same row's button takes the request back; the wait ends once the
        // server's list is empty and the page's message shows.
        EventDelegate.Execute(MainClan_ListPage.instance.uiScrollView.lobbyGrid.GetComponentInChildren<UIButton>(true).onClick);
        BootTests.RunUntil(() => clan.JoinRequests.Count == 0 && MainClan_ListPage.instance.uiPageInfo.message.gameObject.activeSelf);
    }

    [Fact]
    public void ACreatedClanTakesItsGoldAndATakenNameIsRefusedAtTheCheck()
    {
        User user = LobbyJobTests.EnterLobby(out WebUser server);
        // The name "Tigers" is already taken by another player's clan.
        FoundClan(SecondPlayer("Rook"), "Tigers");
        server.Gold = 10000;
        server.Exp = 100;
        // The gold and exp are set on the server record, so the client fetches the user again;
        // Await gives back the ok that GetUserInfo reports.
        Assert.True(LobbyJobTests.Await(done => Web.GetUserInfo(user.USN, ok => done(ok))));
        OpenClanPage(() => MainClan_ListPage.instance != null && MainClan_ListPage.instance.gameObject.activeInHierarchy);
        MainClan_ListPage.instance.OnClick_CreateClan();
        PopClan_ChangeMark mark = PopClan_ChangeMark.instance;

        mark.uiBasicInfo.input.value = "Tigers";
        // The taken name gives language-table string 9003, and the create button stays off.
        mark.OnClick_CheckClanName();
        Assert.Equal(Util.GetStringLanguageTable(9003), Message());
        Assert.False(mark.uiBasicInfo.created_bt_On.activeSelf);
        mark.uiBasicInfo.input.value = "Wolves";
        // A free name gives string 9005 and turns the create button on.
        mark.OnClick_CheckClanName();
        Assert.Equal(Util.GetStringLanguageTable(9005), Message());
        Assert.True(mark.uiBasicInfo.created_bt_On.activeSelf);
        mark.OnClick_CreateClan();
        BootTests.RunUntil(() => mark.uiBasicInfo.created_Notice.activeSelf);

        WebClan clan = BootTests.Web.Clans.Find(c => c.Name == "Wolves");
        // One tuple check: the master is this user's nickname, all 10000 gold is spent on the
        // server, and the client's clan id matches the server's.
        Assert.Equal((user.NickName, 0, clan.Id), (clan.Master, server.Gold, ClanUtil.myClan.clid));
    }

    [Fact]
    public void ANameChangedAfterTheCheckAsksForANewCheckAtTheCreation()
    {
        User user = LobbyJobTests.EnterLobby(out WebUser server);
        FoundClan(SecondPlayer("Rook"), "Tigers");
        server.Gold = 10000;
        server.Exp = 100;
        Assert.True(LobbyJobTests.Await(done => Web.GetUserInfo(user.USN, ok => done(ok))));
        OpenClanPage(() => MainClan_ListPage.instance != null && MainClan_ListPage.instance.gameObject.activeInHierarchy);
        MainClan_ListPage.instance.OnClick_CreateClan();
        PopClan_ChangeMark mark = PopClan_ChangeMark.instance;

        mark.uiBasicInfo.input.value = "Wolves";
        mark.OnClick_CheckClanName();
        Assert.Equal(Util.GetStringLanguageTable(9005), Message());
        // The name is changed after a passing check and without a new one.
        mark.uiBasicInfo.input.value = "Tigers";
        mark.OnClick_CreateClan();
        // Creating then gives string 9006, and the single clan left on the server is "Tigers".
        Assert.Equal(Util.GetStringLanguageTable(9006), Message());
        Assert.Single(BootTests.Web.Clans);
    }

    [Fact]
    public void TheMasterChangesTheSettingsAndDisbandsOnlyOnceTheLastMemberLeft()
    {
        WebClan clan = EnterOwnClan(out User user, out WebUser server, out WebUser other);
        MainClan.instance.clanPage.OnClick_Setting();
        PopClan_ClanSetting setting = PopClan_ClanSetting.instance;
        setting.uiClanInfo.introductionInput.value = "We hunt";
        setting.OnSubmit_Introduction();
        // One press of the right arrow before Apply; the wait checks that the server's JoinType
        // became 2.
        setting.OnClick_JoinRightArrow();
        setting.OnClick_Apply();
        BootTests.RunUntil(() => clan.Description == "We hunt" && clan.JoinType == 2);

        GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupBreakup);
        PopClan_PopupBreakup breakup = GlobalUI.instance.FindPopup(EPopUpMenu.PopClan_PopupBreakup).GetComponent<PopClan_PopupBreakup>();
        // The confirmation the breakup asks for is typed in as language-table string 9025.
        breakup.uiSubInfo1.input.value = Util.GetStringLanguageTable(9025);
        breakup.OnClick_OK();
        // With the second member still in the clan, the breakup gives string 9027 and the clan
        // stays.
        Assert.Equal(Util.GetStringLanguageTable(9027), Message());

        // The second player leaves by a direct request, which the server must answer with 1.
        Assert.Equal(1, Send(218, clan.Id, other.Usn));
        MainClan.instance.OnClick_Close();
        // Closing and reopening the clan page makes the client read the clan again, here until
        // memberCount shows 1.
        OpenClanPage(() => ClanUtil.myClan.memberCount == 1 && MainClan.instance.clanPage.gameObject.activeSelf);
        GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupBreakup);
        // breakup still refers to the popup component found earlier, which PopUpClick has shown
        // again.
        breakup.uiSubInfo1.input.value = Util.GetStringLanguageTable(9025);
        breakup.OnClick_OK();
        // Now the breakup gives string 9022, and the clan is gone on the server and on the client.
        Assert.Equal(Util.GetStringLanguageTable(9022), Message());
        Assert.Empty(BootTests.Web.Clans);
        Assert.False(ClanUtil.HasClan());
    }

    [Fact]
    public void TheMasterAcceptsAJoinRequestAndMakesTheNewMemberAnAdmin()
    {
        WebClan clan = EnterOwnClan(out User user, out WebUser server, out WebUser other);
        WebUser third = SecondPlayer("Bishop");
        // A third player asks to join, so the master has a request to accept.
        Assert.Equal(1, Send(204, third.Usn, clan.Id));
        MainClan.instance.clanPage.OnClick_Noticeboard();
        PopClan_Noticeboard board = PopClan_Noticeboard.instance;
        // Tab index 2 is the third tab, whose join-request list the test waits on.
        board.OnClick_Tab(2);
        BootTests.RunUntil(() => board.tab3.uiScrollView.lobbyGrid.GetComponentInChildren<ClanBoard_JoinReqItem>(true) != null);
        board.tab3.uiScrollView.lobbyGrid.GetComponentInChildren<ClanBoard_JoinReqItem>(true).OnClick_Management();
        PopClan_PopupMenuJoin.instance.OnClick_JoinYes();
        // Accepting adds the third player to the server's members and empties the request list.
        BootTests.RunUntil(() => clan.Members.Contains(third.Usn) && clan.JoinRequests.Count == 0);

        MainClan.instance.clanPage.OnClick_MemberInfo();
        PopClan_MemberInfo members = GlobalUI.instance.FindPopup(EPopUpMenu.PopClan_MemberInfo).GetComponent<PopClan_MemberInfo>();
        // Waits until the member grid holds three labels.
        BootTests.RunUntil(() => Rows(members.uiScrollView.lobbyGrid).Length == 3);
        // Picks the button whose first label begins with the third player's nickname.
        UIButton bishop = members.uiScrollView.lobbyGrid.GetComponentsInChildren<UIButton>(true)
            .First(b => b.GetComponentInChildren<UILabel>(true).text.StartsWith(third.Nick));
        EventDelegate.Execute(bishop.onClick);
        PopClan_MemberManagement.instance.OnClick_ClanAdmin1();
        PopClan_MemberManagement.instance.OnClick_Messagebox_OK();
        // Both the server's first admin and the client's admin1Name must now be the third player.
        BootTests.RunUntil(() => clan.Admins[0] == third.Nick && ClanUtil.myClan.admin1Name == third.Nick);
    }

    [Fact]
    public void ABoardNoticeAndTheJoinInTheHistoryShowOnTheNoticeBoard()
    {
        WebClan clan = EnterOwnClan(out User user, out WebUser server, out WebUser other);
        MainClan.instance.clanPage.OnClick_Noticeboard();
        PopClan_Noticeboard board = PopClan_Noticeboard.instance;
        board.tab1.OnClick_ChangeNotice();
        PopClan_PopupNotice notice = GlobalUI.instance.FindPopup(EPopUpMenu.PopClan_PopupNotice).GetComponent<PopClan_PopupNotice>();
        notice.uiNotice.input.value = "Meet at nine";
        notice.OnClick_OK();
        // Waits until the board shows one notice item, then checks the text stored on the server.
        BootTests.RunUntil(() => board.tab1.GetComponentsInChildren<ClanBoard_NoticeItem>(true).Length == 1);
        Assert.Equal("Meet at nine", clan.Notices.Single().Message);

        // Tab index 1 loads the history into a static list; its one entry is the second player's
        // join from EnterOwnClan.
        board.OnClick_Tab(1);
        BootTests.RunUntil(() => PopClan_Noticeboard_Sub2Page.historyList.Count == 1);
        Assert.Equal((other.Nick, (int)eClanHistoryEvent.Join), (PopClan_Noticeboard_Sub2Page.historyList[0].nickname, PopClan_Noticeboard_Sub2Page.historyList[0].eventID));
    }

    [Fact]
    public void AttendanceAndDonationGiveAidPointsWhoseRewardPaysForTheClanMarket()
    {
        WebClan clan = EnterOwnClan(out User user, out WebUser server, out WebUser other);
        // Gold is set to 1000 so the donation's cost shows on the server: 1000 becomes 900.
        server.Gold = 1000;
        MainClan.instance.clanPage.OnClick_Attend();
        // Attendance alone brings the daily aid points to 100.
        BootTests.RunUntil(() => ClanUtil.myClanSubInfo.daily_AidPoint == 100);
        MainClan.instance.clanPage.OnClick_Donation();
        PopClan_Donation.instance.OnClick_Donation(0);
        // The donation asks for confirmation, answered through the first button of
        // UI_BeforeLoadBundle.
        Core.Presenter.Get<UI_BeforeLoadBundle>().ClickButton(0);
        // Donation option 0 adds 10 aid points and costs 100 gold: 100 + 10 = 110, and 1000 − 100
        // = 900.
        BootTests.RunUntil(() => ClanUtil.myClanSubInfo.daily_AidPoint == 110 && server.Gold == 900);

        GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupReward);
        GlobalUI.instance.FindPopup(EPopUpMenu.PopClan_PopupReward).GetComponent<PopClan_PopupReward>().OnClick_Reward(0);
        // Reward 0 turns into 10 clan coins.
        BootTests.RunUntil(() => (long)ClanUtil.myClanSubInfo.clanCoin == 10);

        MainClan.instance.clanPage.OnClick_Market();
        BootTests.RunUntil(() => Rows(PopClan_Market.instance.uiScrollView.lobbyGrid).Length == 2);
        PopClan_Market.instance.OnClick_ShopRefresh();
        // Waits until the server has counted two shop refreshes.
        BootTests.RunUntil(() => server.ShopRefreshes == 2);

        MainClan.instance.clanPage.OnClick_RankInfo();
        BootTests.RunUntil(() => PopClan_RankInfo.clanRankingList.Count == 1);
        // The ranking lists one clan, "Wolves", whose weekly aid points are the 110 from
        // attendance plus donation.
        Assert.Equal(("Wolves", 110u), (PopClan_RankInfo.clanRankingList[0].clanName, PopClan_RankInfo.clanRankingList[0].week_AidPoint));
    }

    [Fact]
    public void AFriendFoundByNicknameAcceptsTheRequestAndTakesAMedalOnceADay()
    {
        User user = LobbyJobTests.EnterLobby(out WebUser server);
        WebUser other = SecondPlayer("Rook");
        // With exp 100, the friend row later shows "Lv.2".
        other.Exp = 100;
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainFriend, 0);
        BootTests.RunUntil(() => Main_Friend.Instance != null && Main_Friend.Instance.nowTab == FriendTab.Normal);
        Main_Friend page = Main_Friend.Instance;
        // A nickname that no account has gives the search tab a count of 0.
        page.OnClick_Search("Nobody");
        BootTests.RunUntil(() => page.nowTab == FriendTab.SearchUser && page.uiFriendCount.text == "0");
        page.OnClick_Search(other.Nick);
        BootTests.RunUntil(() => page.uiFriendCount.text == "1");

        // The request shows up on the request-list tab.
        page.AddFriend(other.Usn, other.Nick);
        BootTests.RunUntil(() => page.nowTab == FriendTab.RequestList && page.uiFriendCount.text == "1");
        // The other player accepts directly on the server.
        Assert.Equal(1, Send(76, other.Usn, user.USN, "N"));
        page.SelectTab(FriendTab.Normal);
        BootTests.RunUntil(() => page.uiFriendCount.text == "1");
        Assert.Contains(other.Nick + " Lv.2", Rows(page.friendGrid));
        // An unmatched usn and name: the add is refused with language-table string 79.
        page.AddFriend(424242, "Nobody");
        Assert.Equal(Util.GetStringLanguageTable(79), Message());

        page.SendMedal(other.Usn, other.Nick);
        // The medal reaches the friend as a friend-point mail.
        BootTests.RunUntil(() => other.Mails.Exists(m => m.ItemCode == WebServer.FriendPointCode));
        // A second medal on the same day is refused with string 68, and the friend still holds a
        // single friend-point mail.
        page.SendMedal(other.Usn, other.Nick);
        Assert.Equal(Util.GetStringLanguageTable(68), Message());
        Assert.Single(other.Mails, m => m.ItemCode == WebServer.FriendPointCode);

        WebUser third = SecondPlayer("Bishop");
        // Recommendations list the new third player but not the player who is already a friend.
        page.OnClick_Recommend();
        BootTests.RunUntil(() => page.nowTab == FriendTab.LikeFriend && page.uiFriendCount.text != "");
        Assert.Contains(user.friendData[FriendTab.LikeFriend], f => f.nick == third.Nick);
        Assert.DoesNotContain(user.friendData[FriendTab.LikeFriend], f => f.nick == other.Nick);
        Assert.Equal(1, Send(76, third.Usn, user.USN, "N"));
        page.OnClick_AcceptList();
        BootTests.RunUntil(() => page.nowTab == FriendTab.AnswerList && page.uiFriendCount.text == "1");
        // Accepting from the answer-list tab moves the page to the friend list, which now counts
        // 2.
        page.AddFriend(third.Usn, third.Nick);
        BootTests.RunUntil(() => page.nowTab == FriendTab.Normal && page.uiFriendCount.text == "2");
    }
}
