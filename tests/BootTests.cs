/*
 * Boot tests drive the whole game in this process. The static constructor starts a lobby server
 * and a web server once for the run, hands the lobby's port to the web server and points
 * http_proxy at the web server. Each test then writes a fresh guest id, loads the Begin scene and
 * advances frames with RunUntil until a condition on the game holds. The constructor and Dispose
 * both reset the player loop, the Core and the web server's switches and delete the guest file, so
 * every test starts from the same state. BootPlayer stands in for a person, answering the terms,
 * notice and nickname pages as they open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using GameServer;
using GameServer.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot from the Begin scene, with the server stand-ins on this machine and the game's web
/// address pointed at them, as the start command does. Each test signs in as a guest of its own.
/// </summary>
public class BootTests : IDisposable
{
    /// <summary>
    /// Static, so one pair of servers serves every test class in the run; ClanJobTests reaches this
    /// same web server as BootTests.Web.
    /// </summary>
    internal static readonly LobbyServer Lobby = new LobbyServer();
    internal static readonly WebServer Web = new WebServer();
    /// <summary>
    /// The file the guest sign-in reads its id from; NewGuest writes it and Dispose deletes it.
    /// </summary>
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";

    static BootTests()
    {
        Lobby.Start();
        // Lobby.Port is copied into Web.PvpPort before the web server starts; the version check
        // test expects that port back in SFManager's game server info.
        Web.PvpPort = Lobby.Port;
        // Gives the lobby each user's nickname from the web server's account; an unknown usn
        // (FindUser gives null) or an empty nick falls back to "User" plus the number, e.g. usn 42
        // gives "User42".
        Lobby.NicknameOf = usn => string.IsNullOrEmpty(Web.FindUser(usn)?.Nick) ? "User" + usn : Web.FindUser(usn).Nick;
        Web.Start();
        // With http_proxy set to the web server's address, HTTP clients that honour the variable
        // send their requests there.
        Environment.SetEnvironmentVariable("http_proxy", Web.Url);
    }

    public BootTests()
    {
        // xUnit builds a new instance per test and disposes it afterwards, so calling Dispose here
        // as well clears whatever a failed earlier test left behind.
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        // 0 makes new accounts start at the tutorial; tests that want to reach the lobby set 99999
        // before booting.
        Web.NewUserTutorialIndex = 0;
        Web.RefusedAccounts.Clear();
        Web.Down = false;
        File.Delete(GuestFile);
    }

    /// <summary>
    /// Advances the game one 1/30 s frame at a time until done returns true, failing with "timed
    /// out" once the wall clock passes seconds (20 by default). done is checked before each frame,
    /// so a condition that already holds runs no frame; the 1 ms sleep yields the thread between
    /// frames.
    /// </summary>
    internal static void RunUntil(Func<bool> done, int seconds = 20)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
            PlayerLoop.RunFrame(1f / 30f);
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Loads the Begin scene; a player in it, unless the test plays that part, agrees to the terms
    /// and closes the notices when their pages open.
    /// </summary>
    internal static void StartGame(bool player = true)
    {
        // Every scene load passes the scene's name to Scenes.Build; only the Begin scene gets a
        // BootPlayer, and only when player is true.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            Scenes.Build(scene.name);
            if (scene.name == "Begin" && player)
                new GameObject("Player").AddComponent<BootPlayer>();
        };
        UnityEngine.SceneManagement.SceneManager.LoadScene("Begin");
    }

    /// <summary>
    /// Checks every frame, so each page is answered on the first frame its web view has a current
    /// key, that is, once its page has opened.
    /// </summary>
    private sealed class BootPlayer : MonoBehaviour
    {
        private void Update()
        {
            Pop_Terms terms = FindObjectOfType<Pop_Terms>();
            if (terms != null && terms.WebViews[0].currentkey != null)
                terms.ClickBtn();
            Pop_NoticeBoard notice = FindObjectOfType<Pop_NoticeBoard>();
            if (notice != null && notice.webview.currentkey != null)
                notice.ClosePopUp();
            // Fills the nickname popup only while its input is empty, so once a name is set the
            // following frames leave it alone. The name is "p" plus the first 7 hex digits of a
            // new Guid, e.g. "p3f9a1c2", 8 characters in all.
            if (GlobalUI.instance != null && GlobalUI.instance.IsShow(EPopUpMenu.POP_Nickname) && PopNickname.instance.uiinput.value.Length == 0)
            {
                PopNickname.instance.uiinput.value = "p" + Guid.NewGuid().ToString("N").Substring(0, 7);
                PopNickname.instance.EnterInput();
            }
        }
    }

    // The id the guest sign-in reads, new for each test so that the web server makes a new account.
    internal static string NewGuest()
    {
        // Guid format "N" gives 32 hex digits with no dashes; Encoding.Unicode writes them as
        // UTF-16 little-endian without a byte order mark, 64 bytes.
        string account = Guid.NewGuid().ToString("N");
        File.WriteAllBytes(GuestFile, Encoding.Unicode.GetBytes(account));
        return account;
    }

    private static GameRegistry Registry
    {
        // Looked up on every use, so it always reads the Core of the current boot and never one
        // that Dispose destroyed.
        get { return Core.Singleton.Get<GameRegistry>(); }
    }

    [Fact]
    public void BootSignsInLoadsTheLobbyDataAndLeavesTheBeginScene()
    {
        NewGuest();
        StartGame();
        // Made after LoadScene, so it belongs to the Begin scene; the later == null check (Unity's
        // equality for destroyed objects) shows that leaving Begin destroyed it while GameEngine
        // survived.
        GameObject beginOnly = new GameObject("BeginOnly");
        RunUntil(() => Core.ScenePresenter != null);
        Assert.IsType<BeginScene>(Core.ScenePresenter);

        RunUntil(() => Core.ScenePresenter is TutorialScene);

        User user = Registry.User;
        WebUser account = Web.FindUser(user.USN);
        // The client's copy of gold, weapons and master character must match the server's account
        // record.
        Assert.Equal(account.Gold, (long)user.GOLD);
        Assert.Equal(account.Weapons.Count, user.WeaponInvenData.Count);
        Assert.Equal(account.Characters[0].ItemCode, Registry.GetLobbyPlayer(UserSlotType.Master).GetCharacterItemCode());
        Assert.True(beginOnly == null);
        Assert.NotNull(GameObject.Find("GameEngine"));
        Assert.True(Core.Process.Enable);
    }

    [Fact]
    public void VersionCheckGivesTheWebAndLobbyServerAddresses()
    {
        NewGuest();
        StartGame();
        // A USN above 0 means the sign-in has finished.
        RunUntil(() => Registry.User.USN > 0);

        // The expected address is built from the port the web server actually took.
        Assert.Equal("http://127.0.0.1:" + Web.Port + "/USER/udata.aspx?", Core.Presenter.Get<WebProcessor>().LobbyServerURL);
        Assert.Equal("127.0.0.1", Core.Presenter.Get<SFManager>().GameServerInfo.pvp_ip);
        Assert.Equal(Lobby.Port, Core.Presenter.Get<SFManager>().GameServerInfo.pvp_port);
    }

    [Fact]
    public void LoginFillsTheUserFromTheAccount()
    {
        string guest = NewGuest();
        // Signed in with Google last time: on a device without it the boot falls back to the guest.
        ClientFileManager.CreateClientFile();
        ClientFileManager.setLastLoginType((int)eLoginType.TYPE_GOOGLE);
        StartGame();
        RunUntil(() => Registry.User.USN > 0);

        // The account found by the signed-in USN must carry the guest id just written, so the
        // fallback used the guest file.
        WebUser account = Web.FindUser(Registry.User.USN);
        Assert.Equal(guest, account.Account);
        Assert.Equal(account.Token, Registry.User.AuthKey);
        Assert.Equal(eLoginType.TYPE_GUEST, Registry.User.LoginType);
        Assert.Equal((int)eLoginType.TYPE_GUEST, ClientFileManager.Data.lastLoginType);
        // A restart sets the plug-ins up again; the login still sends one time zone offset.
        Core.Presenter.Get<PluginManager>().InitTimeZoneInfo();
        // Accepts offsets such as "+09:00", "-05:30" or "00:00"; the sign is optional.
        Assert.Matches(@"^[+-]?\d\d:\d\d$", PluginManager.timeZoneOffset);
    }

    [Fact]
    public void RefusedLoginOrUnreachableServerEndsInTheRestartPopup()
    {
        // The web server refuses this guest id, so the sign-in fails while the server itself is
        // up.
        Web.RefusedAccounts.Add(NewGuest());
        StartGame();
        RunUntil(() => Core.Presenter.Get<UI_BeforeLoadBundle>().Popups.Count > 0);
        // The first popup carries language-table string 10000, and the boot stays in the Begin
        // scene.
        Assert.Equal(Util.GetStringLanguageTable(10000), Core.Presenter.Get<UI_BeforeLoadBundle>().Popups[0].Message);
        Assert.IsType<BeginScene>(Core.ScenePresenter);

        // Tears the first boot down so the second half boots afresh, this time with the server
        // marked down.
        Dispose();
        NewGuest();
        Web.Down = true;
        StartGame();
        UI_BeforeLoadBundle ui = null;
        // Waits for any popup with that message, not just the first one shown.
        RunUntil(() => (ui = Core.Presenter.Get<UI_BeforeLoadBundle>()).Popups.Exists(p => p.Message == Util.GetStringLanguageTable(10000)));
        // With the server back, the popup's button restarts the game and the boot goes through.
        Web.Down = false;
        ui.ClickButton(0);
        RunUntil(() => Core.ScenePresenter is TutorialScene);
    }

    [Fact]
    public void NicknameFromThePopupIsSavedAndTheUserReloaded()
    {
        NewGuest();
        // 99999 is the index the tutorial test finds saved once the tutorial is over; a new
        // account that starts with it goes on to the lobby, where this test waits.
        Web.NewUserTutorialIndex = 99999;
        StartGame();
        RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        // The popup is made straight from its prefab instead of waiting for the boot to show it.
        PopNickname popup = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/PopNickname")).GetComponent<PopNickname>();

        popup.uiinput.value = "a";
        // A one-letter name is refused; the current popup page shows language-table string 137.
        popup.EnterInput();
        Assert.Equal(Util.GetStringLanguageTable(137), ((PopMessage)GlobalUI.instance.currentPopUpPage).uiMsg.text);

        // Short and unique per account: USN 123456 gives "Nick3456".
        string nick = "Nick" + Registry.User.USN % 10000;
        popup.uiinput.value = nick;
        popup.EnterInput();
        // Once the popup records the input, both the client's user and the server's account hold
        // the new name.
        RunUntil(() => popup.bUserInputted);
        Assert.Equal(nick, Registry.User.NickName);
        Assert.Equal(nick, Web.FindUser(Registry.User.USN).Nick);
    }

    [Fact]
    public void FirstBootWaitsAtTheTermsUntilAgreedAndALaterBootSkipsThem()
    {
        NewGuest();
        // Dropping the settings file drops any saved terms agreement, so the terms must show;
        // StartGame(false) leaves them to the test, with no BootPlayer.
        ClientFileManager.DeleteSettingFile();
        StartGame(false);
        Pop_Terms terms = null;
        RunUntil(() => (terms = UnityEngine.Object.FindObjectOfType<Pop_Terms>()) != null && terms.WebViews[0].currentkey != null);
        // The page's rectangle (top left, then the insets) lies on the screen.
        Rect page = terms.WebViews[0].GetIOSPosition();
        // Every value is non-negative, and the top-left corner lies within Screen.width and
        // Screen.height.
        Assert.True(page.x >= 0f && page.y >= 0f && page.width >= 0f && page.height >= 0f && page.x < Screen.width && page.y < Screen.height);
        // Lets more than 5 s of game time pass without agreeing; a USN still at 0 shows that no
        // sign-in happened.
        RunUntil(() => Time.time > 5f);
        Assert.Equal(0, Registry.User.USN);

        // Agreeing lets the sign-in go ahead and saves completeCheckTerms.
        terms.ClickBtn();
        RunUntil(() => Registry.User.USN > 0);
        Assert.True(ClientFileManager.Data.completeCheckTerms);
        Pop_NoticeBoard notice = UnityEngine.Object.FindObjectOfType<Pop_NoticeBoard>();
        RunUntil(() => notice.webview.currentkey != null);
        UI_BeforeLoadBundle beforeLoad = Core.Presenter.Get<UI_BeforeLoadBundle>();
        // The load-wait UI stays hidden while the notice page is open and shows once it is closed.
        Assert.False(beforeLoad.IsShowLoadWaitUI);
        notice.ClosePopUp();
        Assert.True(beforeLoad.IsShowLoadWaitUI);
        // A new account is then asked for a nickname, which nothing in this test answers.
        RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Nickname));

        Dispose();
        NewGuest();
        // Second boot, with a new guest but the settings file kept: the Pop_Terms object exists,
        // yet its web view never opens (currentkey stays null), while the notice page still opens.
        StartGame(false);
        RunUntil(() => (notice = UnityEngine.Object.FindObjectOfType<Pop_NoticeBoard>()) != null && notice.webview.currentkey != null);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Pop_Terms>().WebViews[0].currentkey);
    }

    [Fact]
    public void TutorialSavesItsIndexEquipsItsSkillAndStartsTheTrainingMatch()
    {
        NewGuest();
        StartGame();
        // BootPlayer answers every page, so the boot runs the whole tutorial until it reaches the
        // training match.
        RunUntil(() => Core.ScenePresenter is Assets.Scripts.Scenes.InGameScene);

        // The tutorial leaves 99999 saved as the account's index on the server.
        Assert.Equal(99999, Web.FindUser(Registry.User.USN).TutorialIndex);
        Assert.Equal((int)jalvoLiaMode.Training_Mode, Registry.ModeInfo.iFactoryIndex);
        Assert.Equal("KZ200001", Registry.GetLobbyPlayer(UserSlotType.Master).EquipData.GetItemSkillData(0).skill_01);
        Assert.Equal("Tutorial", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LobbyEntryConnectsToTheLobbyServerAndShowsTheMainPage()
    {
        NewGuest();
        Web.NewUserTutorialIndex = 99999;
        // A static flag, so it is reset here; otherwise a connection from an earlier test would
        // satisfy the wait.
        LobbyScene.IsLobbyServerConnected = false;
        StartGame();
        RunUntil(() => LobbyScene.IsLobbyServerConnected && LobbyUI.instance != null && LobbyUI.instance.isInitLobby);

        Assert.IsType<LobbyScene>(Core.ScenePresenter);
        // A non-zero NetID on the master player is taken as the sign that the lobby connection was
        // set up.
        Assert.NotEqual(0u, Registry.GetLobbyPlayer(UserSlotType.Master).NetID);
        Assert.Equal(ELobbyPage.MainLobby, LobbyUI.instance.GetCurrentPage());
    }
}
