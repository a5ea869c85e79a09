/*
 * Drives whole matches through the BootTests harness. Each test signs a fresh guest into the
 * lobby, opens the PvP page on a mode and starts a match. It then steps PlayerLoop frame by frame
 * until the camera, HUD, records or rewards it checks have settled. Server matches run through
 * BootTests.Lobby, and the nested Rival opens its own TCP sessions so that a second client joins
 * the same room and sends moves and hits. The shared state is cleared by Dispose both before and
 * after every test, so no test depends on another's order: the guest file, the web double's
 * tutorial index and hot times, and the scene connection flags.
 */
using System;
using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.GameNetwork.Data;
using Assets.Scripts.InGame.Mode;
using Assets.Scripts.Net;
using Assets.Scripts.Scenes;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;
using Xunit;

/// <summary>
/// The match around the fight: the camera, the HUD and result windows, the bot tab's maps, the
/// demolition rounds and a second player's client in a server match.
/// </summary>
public class MatchFlowTests : IDisposable
{
    /// <summary>
    /// One step at thirty frames a second; every RunFrame call here advances game time by this
    /// much.
    /// </summary>
    private const float Frame = 1f / 30f;
    /// <summary>
    /// The guest id the game signs in with; EnterPvpPage writes a new one for each test and Dispose
    /// deletes it.
    /// </summary>
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";
    /// <summary>
    /// Shared by every Rival, which takes the next value by pre-increment, so the first rival is
    /// 800001 and no two rivals in one run share a usn.
    /// </summary>
    private static long _nextRivalUsn = 800000;

    public MatchFlowTests()
    {
        // Runs the cleanup before the test as well, because xUnit makes a new instance per test
        // and whatever an earlier test left in static state would otherwise still be there.
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        // Back to zero, so a later test that doesn't set the index doesn't inherit 99999 from this
        // one.
        BootTests.Web.NewUserTutorialIndex = 0;
        InGameScene.IsServerDisconnected = false;
        LobbyScene.IsLobbyServerConnected = false;
        // A hot time left in the list would still be running at the next test's lobby entry and
        // would raise that test's rewards.
        BootTests.Web.HotTimes.Clear();
        // File.Delete does nothing when the file is absent, so this also holds on the very first
        // call, before any guest file exists.
        System.IO.File.Delete(GuestFile);
    }

    /// <summary>
    /// Looked up on every access rather than stored, so it follows the current core after
    /// Core.Destroy and a new start.
    /// </summary>
    private static GameRegistry Registry
    {
        get { return Core.Singleton.Get<GameRegistry>(); }
    }

    private static InGameScene Scene
    {
        // Null while the lobby or a loading step is the presenter; the as-cast makes the wait
        // conditions below false instead of throwing.
        get { return Core.ScenePresenter as InGameScene; }
    }

    // A new guest account, so that what its matches save stays its own.
    private static void EnterPvpPage(jalvoLiaMode mode)
    {
        // Far past any tutorial step, so sign-in goes straight to the lobby instead of into the
        // tutorial match.
        BootTests.Web.NewUserTutorialIndex = 99999;
        // A new GUID in "N" form, 32 hex digits stored as UTF-16 bytes, gives each test a guest id
        // no earlier test used, so the account's saved games start empty.
        System.IO.File.WriteAllBytes(GuestFile, System.Text.Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        // The page change below needs both the built lobby UI and the lobby server connection; the
        // wait gives up at a limit of 40.
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby && LobbyScene.IsLobbyServerConnected, 40);
        // The mode goes in as the page argument, so the PvP page opens with that mode selected
        // before a test presses a start button.
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, (int)mode);
        // One frame lets the page build before any of its buttons are pressed.
        PlayerLoop.RunFrame(Frame);
    }

    // Starts a match of the mode through the game server, with the rival's client searching just after this one.
    // An online deathmatch whose clock runs two seconds.
    private static void StartShortDeathmatch()
    {
        // Set before the search, so the room the server makes gets the short clock. The finally
        // restores 300 even if the start times out, so later tests get full-length matches.
        BootTests.Lobby.GamePlayTime = 2;
        try
        {
            StartServerMatch(jalvoLiaMode.Normal_Individual_DeathMatch_Mode);
        }
        finally
        {
            BootTests.Lobby.GamePlayTime = 300;
        }
    }

    /// <summary>
    /// With no rival, the wait ends once this client's game has started. With a rival, it also
    /// needs Poll to report the rival loaded. Calling Poll inside the wait condition is what
    /// answers the rival's packets on every frame.
    /// </summary>
    private static void StartServerMatch(jalvoLiaMode mode, Rival rival = null)
    {
        EnterPvpPage(mode);
        MultiPvP.instance.OnGameStart();
        if (rival != null)
        {
            // Well after this client's search has reached the server, so that this client takes the first seat.
            Frames(30);
            // The rival searches with the mode info the registry holds for this client, so both
            // clients queue for the same mode.
            rival.Search(Registry.ModeInfo);
        }
        BootTests.RunUntil(() => (rival == null || rival.Poll()) && Scene != null && Scene.GameMode != null && Scene.GameMode.IsGameStart, 40);
    }

    private static void Frames(int count)
    {
        // RunFrame advances only game time, so the 2 ms sleeps let real time pass for socket
        // replies. Thirty frames are one game second and at least 60 ms of wall time.
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(Frame);
            System.Threading.Thread.Sleep(2);
        }
    }

    /// <summary>
    /// Another player's client: the game's TCP session with the lobby, then with its game room,
    /// answering what a client answers until its map has loaded.
    /// </summary>
    private sealed class Rival : IDisposable
    {
        /// <summary>
        /// The same value goes into the character packet as a uint and into the answer to message
        /// 11 as a float.
        /// </summary>
        private const float Health = 1000f;
        /// <summary>
        /// Replaced once the match is found: the lobby session is closed and a new one is opened to
        /// the game server's port.
        /// </summary>
        private TCP _tcp = new TCP();
        /// <summary>
        /// Read from the match-found answer and sent back, together with the room id, when joining
        /// the game server.
        /// </summary>
        private uint _roomId;
        private uint _password;
        public readonly long Usn = ++_nextRivalUsn;
        /// <summary>
        /// Set from the match-found answer. Tests look the rival's player up in the battle room by
        /// it, and every move and hit names it as the sender.
        /// </summary>
        public uint NetId;

        public Rival()
        {
            // The same address and port as this client's lobby, so a lobby that isn't running
            // fails the test here.
            Assert.True(_tcp.Connect(BootTests.Lobby.Address, (ushort)BootTests.Lobby.Port, eServerType.LobbyServer));
            // The connect request carries the rival's usn; the other fields are fixed values.
            Send(eLobbyProtocol.CTL_CONNECT_REQ, p => { p.Write((ushort)1); p.Write("key"); p.Write(Usn); p.Write((byte)0); p.Write(0u); p.Write(""); p.Write(""); });
        }

        public void Search(dfModeInfo mode)
        {
            // Field widths and order must match what the lobby reads, since one wrong width shifts
            // every later field. The mode's max users, match type, play type and mode type come
            // from the same dfModeInfo this client used.
            Send(eLobbyProtocol.PVP_START_REQ, p =>
            {
                p.Write((byte)mode.maxUser); p.Write((ushort)0); p.Write((byte)0);
                p.Write((byte)mode.matchType); p.Write((byte)mode.playType); p.Write((byte)mode.modeType);
            });
        }

        public void Send(object protocol, Action<Packet> write)
        {
            // The writer fills the packet GetPacketForSend hands out, and SendPacket then sends it
            // under the id. Convert.ToUInt16 accepts both eLobbyProtocol values and plain ushort
            // ids, so one method serves the lobby and the game server.
            write(_tcp.GetPacketForSend());
            _tcp.SendPacket(Convert.ToUInt16(protocol));
        }

        // Answers what has come in: the match found, the room entered, the game start; true once loaded.
        public bool Poll()
        {
            Packet packet;
            // Drains every packet already received, so a single Poll can handle several answers.
            // Packets with other ids are read and ignored.
            while (_tcp.RecvPacket(out packet))
            {
                switch (packet.CommandID)
                {
                    case (ushort)eLobbyProtocol.PVP_START_ACK:
                        byte result = 0;
                        ushort map = 0, port = 0, time = 0;
                        uint ip = 0;
                        // Read in the order the answer was written. Result, map, ip and time are
                        // read only to move past them to the fields kept.
                        packet.Read(ref result);
                        packet.Read(ref map);
                        packet.Read(ref _roomId);
                        packet.Read(ref _password);
                        packet.Read(ref ip);
                        packet.Read(ref port);
                        packet.Read(ref time);
                        packet.Read(ref NetId);
                        // The lobby session ends here; from now on Send goes to the game server,
                        // at the lobby's address on the port just read.
                        _tcp.Disconnect();
                        _tcp = new TCP();
                        Assert.True(_tcp.Connect(BootTests.Lobby.Address, port, eServerType.GameServer));
                        // The join names the rival by net id, room, password and usn.
                        Send((ushort)1, p => { p.Write(NetId); p.Write(_roomId); p.Write(_password); p.Write(Usn); p.Write("key"); p.Write(""); p.Write(""); p.Write(0); });
                        break;
                    case 2:
                        // The character, its armour slots empty, and its two guns.
                        Send((ushort)3, p =>
                        {
                            // After the character fields come five empty armour slots of three
                            // fields each, then two guns, each a kind, a code and six zeros. The
                            // counts must match what the game server reads.
                            p.Write(1u); p.Write("CZ00001"); p.Write(0u); p.Write((uint)Health); p.Write(10u);
                            for (int i = 0; i < 5; i++) { p.Write(0u); p.Write(""); p.Write(0u); }
                            foreach (string gun in new[] { "AR00501", "AS01101" })
                            {
                                p.Write(2u); p.Write(gun);
                                for (int i = 0; i < 6; i++) p.Write(0u);
                            }
                        });
                        break;
                    case 11:
                        // Loaded is set after the answer is sent, so this Poll and every later one
                        // returns true even if nothing more arrives.
                        Send((ushort)16, p => p.Write(Health));
                        Loaded = true;
                        break;
                }
            }
            return Loaded;
        }

        public bool Loaded { get; private set; }

        public void Dispose()
        {
            // Closes whichever session is current, the lobby's or the game server's.
            _tcp.Disconnect();
        }
    }

    [Fact]
    public void CameraFollowsBehindTheViewPointWithItsSetAndShakes()
    {
        // The bot button below starts the match on this device, without the game server.
        EnterPvpPage(jalvoLiaMode.None);
        MultiPvP.instance.Individual_AIBtn();
        BootTests.RunUntil(() => Scene != null && Scene.GameMode != null && Scene.GameMode.IsGameStart, 40);
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        GameCamera camera = GameEngine.instance.currentGameinfo.currentGameCamera;
        // The cover settings apply only once the character reaches its cover; this wait uses
        // RunUntil's default limit.
        BootTests.RunUntil(() => me.eMovingState == EMovingState.CoverMove);
        Frames(10);

        // At its cover the character has the camera take the Cover set.
        Assert.Equal(50f, camera.cameraComp.fieldOfView);
        Vector3 view = me.GetViewLocation();
        // 2.2 × 0.9 = 1.98, compared to one decimal, so any distance that rounds to 2.0 passes.
        Assert.Equal(2.2f * 0.9f, Vector3.Distance(view, camera.transform.position), 1);
        // A negative dot product places the camera behind the view point along the aim direction.
        Assert.True(Vector3.Dot(camera.transform.position - view, me.GetAimDirection()) < 0f);

        // The still camera keeps its aim from frame to frame; a shake turns it.
        Vector3 forward = camera.transform.forward;
        PlayerLoop.RunFrame(Frame);
        // Less than a hundredth of a degree between two frames counts as unchanged.
        Assert.True(Vector3.Angle(forward, camera.transform.forward) < 0.01f);
        camera.StartShakeCamera(5f, 1f);
        PlayerLoop.RunFrame(Frame);
        Assert.True(Vector3.Angle(forward, camera.transform.forward) > 0.1f);
    }

    [Fact]
    public void BotTabStepsThroughTheTeamMapsToWhitenightAndBack()
    {
        EnterPvpPage(jalvoLiaMode.AI_Individual_DeathMatch_Mode);
        PVPBotDeathMatchTab tab = MultiPvP.instance.PvpBotDeathMatch;
        tab.OnClick_BotDeathMatchMode();
        // Choosing the mode resets the map index to Cargoship.
        Assert.Equal(PVPBotDeathMatchTab.eMapName.Cargoship, tab.mapIndex);

        // Two steps right from Cargoship reach Whitenight, and a third wraps back to Cargoship, so
        // the tab cycles through three maps.
        tab.OnClick_BotDeathMatchMapRight();
        tab.OnClick_BotDeathMatchMapRight();
        Assert.Equal("Whitenight", tab.uiBotDeathMatch.mapcontent.text);
        Assert.Equal("Loading_Whitenight", tab.uiBotDeathMatch.mapBG.spriteName);
        tab.OnClick_BotDeathMatchMapRight();
        Assert.Equal(PVPBotDeathMatchTab.eMapName.Cargoship, tab.mapIndex);
    }

    [Fact]
    public void FinishedServerMatchShowsTheRewardAndScoresInTheResultWindowThenTheLobbyRuns()
    {
        StartShortDeathmatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        UIWnd_HpBar hp = (UIWnd_HpBar)GameUI.instance.GetUIWnd(eUIWndType.HpBar);
        // The HP text matching the health truncated to an int shows the HUD is live before the
        // clock ends.
        BootTests.RunUntil(() => hp.uiHpText.text == ((int)me.fHealth_s).ToString());

        UIWnd_ResultWnd result = (UIWnd_ResultWnd)GameUI.instance.GetUIWnd(eUIWndType.ResultWnd);
        // The two-second clock ends the match on its own, and the result window opens then.
        BootTests.RunUntil(() => result.IsVisible());
        GameRewardData reward = Core.Presenter.Get<SFManager>().InGameRewardData;
        Assert.True(reward.exp > 0);
        Assert.Equal(reward.exp.ToString(), result.uiExp.text);
        Assert.Equal(reward.gold.ToString(), result.uiGold.text);
        // Alone in the room, only the first row is filled, and the second row's root object is
        // hidden.
        Assert.Equal(Registry.MyPlayer.NickName, result.uiRows[0].uiBasicInfo.nickName.text);
        Assert.Equal("0", result.uiRows[0].uiBasicInfo.kill.text);
        Assert.False(result.uiRows[1].uiBasicInfo.mainGO.activeSelf);
        // The timer reads 00:00 once the clock has run out.
        Assert.Equal("00:00", ((UIWnd_Timer)GameUI.instance.GetUIWnd(eUIWndType.Timer)).uiTime.text);

        // The result page pauses the match; the lobby it leads back to runs again.
        Assert.False(Core.Process.Enable);
        GameUI.instance.ExitBtnClick();
        BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene && Core.Process.Enable);
    }

    // The match's result saved and its reward in, the exit leads back to the lobby.
    private static void BackToTheLobbyOnceSaved(GameServer.Web.WebUser account, int saved)
    {
        // saved is the running total of games stored for this account, so each call passes one
        // more than the last. The reward check waits for the reward to arrive, with a limit of 60.
        BootTests.RunUntil(() => account.SavedGames.Count == saved && Core.Presenter.Get<SFManager>().InGameRewardData.exp > 0, 60);
        GameUI.instance.ExitBtnClick();
        BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene && LobbyUI.instance != null && LobbyUI.instance.isInitLobby && Core.Process.Enable, 40);
    }

    [Fact]
    public void AWonAndALostMatchChangeOnlyTheirOwnModesPvpRecord()
    {
        // Alone in an online deathmatch nobody kills, which the clock's end saves as a loss.
        StartShortDeathmatch();
        // The web double's record of this guest; SavedGames grows as each match is stored.
        GameServer.Web.WebUser account = BootTests.Web.FindUser(Registry.User.USN);
        BackToTheLobbyOnceSaved(account, 1);
        // Alone in demolition, team A wins the rounds, on a team map; the result names the lobby character and weapon.
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, (int)jalvoLiaMode.Normal_Team_Demolition_Mode);
        MultiPvP.instance.OnGameStart();
        BootTests.RunUntil(() => Scene != null, 40);
        Assert.InRange(Registry.BattleRoom.DFBattleInfo.iFactoryIndex, 3011, 3013);
        BackToTheLobbyOnceSaved(account, 2);
        LobbyPlayer lobby = Registry.GetLobbyPlayer(UserSlotType.Master);
        // Fields 1 to 3 of the second saved game hold the character's inventory serial, the
        // weapon's item code and the weapon's serial, each as a string.
        Assert.Equal(new[] { lobby.CharacterInvenData.isn.ToString(), lobby.EquipData.a_itemcode, ((long)lobby.EquipData.a_isn).ToString() }, account.SavedGames[1].Skip(1).Take(3));

        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, (int)jalvoLiaMode.Normal_Team_Demolition_Mode);
        PvPInfomationTab record = MultiPvP.instance.PvpInfo;
        // Demolition shows the win: 1000 + 20 = 1020 Elo, no losses, a streak of 1. The deathmatch
        // loss gives 1000 − 20 = 980. Team deathmatch was never played and stays at 1000.
        BootTests.RunUntil(() => record.uiWin.text == "1");
        Assert.Equal(new[] { "1020", "0", "1" }, new[] { record.uiEloPoint.text, record.uiLose.text, record.uiWinStill.text });
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, (int)jalvoLiaMode.Normal_Individual_DeathMatch_Mode);
        BootTests.RunUntil(() => record.uiLose.text == "1");
        Assert.Equal(new[] { "980", "0", "0" }, new[] { record.uiEloPoint.text, record.uiWin.text, record.uiWinStill.text });
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, (int)jalvoLiaMode.Normal_Team_DeathMatch_Mode);
        BootTests.RunUntil(() => record.uiEloPoint.text == "1000");
        Assert.Equal(new[] { "0", "0" }, new[] { record.uiWin.text, record.uiLose.text });
    }

    [Fact]
    public void AnotherPlayersWonMatchRanksThemAboveANewPlayer()
    {
        GameServer.Web.WebUser rival = ClanJobTests.Account();
        // The same saved game that moves an account to 1020 Elo in the next test, this time stored
        // for another account.
        ClanJobTests.Send(10, rival.Usn, "CZ00001", 1, "AR00501", 2, 24, 0, 0, 0, 0, 0, 0, 0, 6005, 1);
        // Zeroed so that the wait below sees only the value the page fetches.
        PopPvPUserInfo.PvP_MyInfo.EloRankingPVP = 0;
        EnterPvpPage(jalvoLiaMode.Normal_Team_Demolition_Mode);
        BootTests.RunUntil(() => PopPvPUserInfo.PvP_MyInfo.EloRankingPVP > 0);
        // A rank above 1 means at least one player, the rival, ranks ahead of the new guest.
        Assert.True(PopPvPUserInfo.PvP_MyInfo.EloRankingPVP > 1);
    }

    [Fact]
    public void TheUserInfoAnswersTheEloTheSavedMatchesMoved()
    {
        GameServer.Web.WebUser account;
        User user = LobbyJobTests.EnterLobby(out account);
        ClanJobTests.Send(10, account.Usn, "CZ00001", 1, "AR00501", 2, 24, 0, 0, 0, 0, 0, 0, 0, 6005, 1);
        // Await returns what GetUserInfo hands its callback, so a failed fetch fails here.
        Assert.True(LobbyJobTests.Await(done => Core.Presenter.Get<SFManager>().GetUserInfo(b => done(b))));
        // 1000 plus the 20 the saved win adds.
        Assert.Equal(1020, (int)user.EloPointPVP);
    }

    [Fact]
    public void AHotTimeRunningAtLobbyEntryIsThereAndRaisesTheMatchRewardByItsRates()
    {
        // Started an hour ago and ending in an hour, so it is running when the lobby loads. The
        // two 200s are the rates that double the reward below.
        BootTests.Web.HotTimes.Add(new GameServer.Web.WebHotTime(0, 200, 200, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1)));
        EnterPvpPage(jalvoLiaMode.Normal_Team_Demolition_Mode);
        // Read at lobby entry, before any match starts.
        Assert.True(Registry.isHotTimeList[EHotTimeType.PVPMode]);
        MultiPvP.instance.OnGameStart();
        SFManager sf = Core.Presenter.Get<SFManager>();
        BootTests.RunUntil(() => sf.InGameRewardData != null && sf.InGameRewardData.exp > 0, 60);
        // A won demolition's 100 exp and its 50 aid points in gold, doubled.
        Assert.Equal(200, sf.InGameRewardData.exp);
        Assert.Equal(100, sf.InGameRewardData.gold);
    }

    [Fact]
    public void SecondClientsMoveShotAndKillReachThisClient()
    {
        using Rival rival = new Rival();
        // The rival searches 30 frames after this client, so this client takes the first seat.
        StartServerMatch(jalvoLiaMode.Normal_Individual_DeathMatch_Mode, rival);
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        CharacterHuman other = (CharacterHuman)Registry.BattleRoom.GetPlayer(rival.NetId).GameCharacter;
        Assert.IsType<Assets.Scripts.GameNetwork.NetController>(other.Controller);

        // Found by name among the map's waypoints; the move message carries its actor id and
        // position.
        WayPoint cover = UnityEngine.Object.FindObjectsOfType<WayPoint>().First(w => w.name == "CoverPoint1_5");
        // Names the sender, the MoveWayPoint state, the waypoint's id and position, a rotation and
        // a zero. Field order must match what the game server reads.
        rival.Send((ushort)26, p => { p.Write(rival.NetId); p.Write((byte)EMovingState.MoveWayPoint); p.Write(cover.iActorID); p.Write(cover.position); p.Write(Quaternion.identity); p.Write(0f); });
        BootTests.RunUntil(() => other.waypointTo == cover && other.eMovingState == EMovingState.MoveWayPoint);

        // Characters are not hurt before they reach their first cover.
        BootTests.RunUntil(() => me.eMovingState == EMovingState.CoverMove);
        float health = me.fHealth_s;
        // The hit is sent only after this client reaches cover, because a character isn't hurt
        // before that.
        Hit(rival, me, 100f);
        BootTests.RunUntil(() => me.fHealth_s < health);
        // The full 100 comes off, so a body hit from the rival isn't scaled.
        Assert.Equal(health - 100f, (float)me.fHealth_s);

        // The health saved before the first hit is 100 more than what is left, so this one message
        // kills.
        Hit(rival, me, health);
        BootTests.RunUntil(() => me.death == 1);
        Assert.True(me.IsDead());
        Assert.Equal(1, (int)other.kill);
        UIWnd_KillInfo feed = (UIWnd_KillInfo)GameUI.instance.GetUIWnd(eUIWndType.KillInfo);
        // The only kill so far sits in the first slot, with the rival's nickname as killer.
        Assert.Equal(Registry.BattleRoom.GetPlayer(rival.NetId).NickName, feed.uiSlots[0].uiKiller.text);
        Assert.Equal(Registry.MyPlayer.NickName, feed.uiSlots[0].uiVictim.text);
    }

    // The rival's client reports a body hit of its rifle on the target.
    private static void Hit(Rival rival, GameCharacter target, float amount)
    {
        rival.Send((ushort)28, p =>
        {
            // The amount is sent as a float, after the sender's and target's net ids, the damage
            // type and the hit box.
            p.Write(rival.NetId); p.Write(target.uNetId); p.Write((byte)0); p.Write((byte)EDamageType.Bullet); p.Write((byte)EHitBox.Body);
            p.Write(amount); p.Write(-1); p.Write(-1); p.Write(-1); p.Write(target.position); p.Write(target.iActorID);
        });
    }

    [Fact]
    public void DroppedGameServerConnectionShowsTheDisconnectPopup()
    {
        StartServerMatch(jalvoLiaMode.Normal_Individual_DeathMatch_Mode);
        // The lobby double drops this user's connection from its side.
        BootTests.Lobby.Disconnect((long)Registry.User.USN);

        // Both language-table strings joined by a newline; matching the whole text pins down which
        // popup it is.
        string message = Util.GetStringLanguageTable(0x272b) + "\n" + Util.GetStringLanguageTable(0x272c);
        UI_BeforeLoadBundle ui = Core.Presenter.Get<UI_BeforeLoadBundle>();
        BootTests.RunUntil(() => ui.Popups.Exists(p => p.Message == message));
        // Button 0 of that popup leads back to the lobby.
        ui.ClickButton(0);
        BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene);
    }

    [Fact]
    public void DemolitionRoundIsWonByTheBombTheAttackerPlants()
    {
        using Rival rival = new Rival();
        StartServerMatch(jalvoLiaMode.Normal_Team_Demolition_Mode, rival);
        DemolitionMode mode = (DemolitionMode)Scene.GameMode;
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        // The first seat makes this client both the host and the attacker, and the bomb steps
        // below need both.
        Assert.True(Util.IsHost() && Util.IsOffenceTeam());
        BootTests.RunUntil(() => mode.IsRoundPlaying && me.eMovingState == EMovingState.CoverMove, 30);

        // The attacker at its cover faces a bomb site and holds the install button.
        GameObject install = GameUI.instance.controller.objBombInstall;
        BootTests.RunUntil(() => install.activeSelf);
        // The install happens only while the button is held, so it is released only after the bomb
        // is in.
        install.SendMessage("OnPress", true);
        BootTests.RunUntil(() => mode.IsAlreadyBombInstalled(), 30);
        install.SendMessage("OnPress", false);

        UIWnd_DemModeRoundResult round = (UIWnd_DemModeRoundResult)GameUI.instance.GetUIWnd(eUIWndType.DemModeRoundResult);
        BootTests.RunUntil(() => round.IsVisible(), 60);
        Assert.True(round.objWin.activeSelf);
        // The round-result enum indexes the reason objects, so only the bomb-explosion reason is
        // checked.
        Assert.True(round.objReasons[(int)DemolitionMode.eRoundResult.BombExplosion].activeSelf);
        // After this first round, team A's score reads 1.
        Assert.Equal("1", ((UIWnd_Score)GameUI.instance.GetUIWnd(eUIWndType.Score)).uiScoreA.text);
    }
}
