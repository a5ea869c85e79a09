/*
 * Drives the game's real boot into the lobby with a freshly written guest account, then checks
 * lobby features end to end: chat and whispers, matchmaking, parties, clan events and friends. A
 * nested Peer class plays a second player: it opens its own TCP session to the test lobby server
 * and sends or expects raw packets. Every test leans on shared static state (Core, PlayerLoop, the
 * BootTests web fake, LobbyScene flags, ClanUtil.myClan and the guest file), so the constructor
 * and Dispose both reset it. A test calls EnterLobby first, then acts through the UI or the Peer,
 * and waits with BootTests.RunUntil or Frames while the game loop runs.
 */
using System;
using System.IO;
using System.Text;
using Assets.Scripts.Clan;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.GameNetwork.Data;
using Assets.Scripts.Net;
using Assets.Scripts.User;
using GameServer.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby server's jobs (chat, party, matchmaking, clan events) from a fresh guest account that
/// the boot takes to the lobby; a second player is a plain client of the lobby server, with a web account.
/// </summary>
public class LobbyNetTests : IDisposable
{
    /// <summary>
    /// EnterLobby writes this file and Dispose deletes it, so each boot finds exactly one guest id:
    /// the one the current test wrote.
    /// </summary>
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";

    public LobbyNetTests()
    {
        // Resetting here as well as after the test clears anything a crashed earlier test left
        // behind before this test boots.
        Dispose();
    }

    public void Dispose()
    {
        // Each line undoes one piece of static state the tests change. The guest file delete does
        // not throw when the file is already gone, so Dispose can run twice.
        PlayerLoop.Reset();
        Core.Destroy();
        BootTests.Web.NewUserTutorialIndex = 0;
        BootTests.Web.Clans.Clear();
        // Only EachWhisperWaitsAFullSecondForItsAnswer sets this flag. Clearing it here keeps a
        // failed run of that test from holding the next test's packets.
        LobbyScene.IsWaitRecvPacket = false;
        ClanUtil.myClan.Init();
        File.Delete(GuestFile);
    }

    private static User EnterLobby()
    {
        // The tutorial index is set on the web fake before StartGame so the new account's first
        // login already sees it. The guest id is a new 32-hex-digit guid in UTF-16, so no two
        // tests share an account.
        BootTests.Web.NewUserTutorialIndex = 99999;
        File.WriteAllBytes(GuestFile, Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        // The lobby counts as entered only when the UI has finished its setup and the lobby server
        // connection is up. The user then comes from the registry.
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby && LobbyScene.IsLobbyServerConnected);
        return Core.Singleton.Get<GameRegistry>().User;
    }

    /// <summary>
    /// Each frame advances game time by a fixed 1/30 s, so Frames(30) is one second of game time.
    /// For example, Frames(60) in the placeholder test is two seconds.
    /// </summary>
    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(1f / 30f);
            // The short real sleep gives the network sockets wall time to deliver packets between
            // frames.
            System.Threading.Thread.Sleep(5);
        }
    }

    /// <summary>
    /// Another player's client: the game's TCP session and packets, connected to the lobby server.
    /// </summary>
    private sealed class Peer : IDisposable
    {
        public readonly TCP Tcp = new TCP();
        /// <summary>
        /// Each Peer gets a new account from ClanJobTests, so two peers in one test never share a
        /// USN.
        /// </summary>
        public readonly long Usn = ClanJobTests.Account().Usn;

        public Peer(uint clanId = 0)
        {
            // A failed connect ends the test here, before any packet is built.
            Assert.True(Tcp.Connect(BootTests.Lobby.Address, (ushort)BootTests.Lobby.Port, eServerType.LobbyServer));
            // Logs in as the peer's USN with the given clan id.
            // AJoinTheMasterAcceptedReachesTheNewMemberWhoseClanPageAndClanChatFollow passes 77 so
            // the server treats the peer as that clan's member.
            Send(eLobbyProtocol.CTL_CONNECT_REQ, p => { p.Write((ushort)1); p.Write("key"); p.Write(Usn); p.Write((byte)0); p.Write(clanId); p.Write(""); p.Write(""); });
            Expect((ushort)eLobbyProtocol.CTL_CONNECT_ACK);
        }

        /// <summary>
        /// The tests expect the server to name accounts the same way. For example, Usn 42 gives
        /// "User42".
        /// </summary>
        public string Nickname { get { return "User" + Usn; } }

        public void Send(object protocol, Action<Packet> write)
        {
            // The callback fills the outgoing packet before the send, and the command id is taken
            // apart from the body.
            write(Tcp.GetPacketForSend());
            // Convert.ToUInt16 accepts both enum members and ushort constants, so one Send serves
            // eLobbyProtocol and LobbyIds.
            Tcp.SendPacket(Convert.ToUInt16(protocol));
        }

        // Runs the game's frames until this client gets the packet.
        public Packet Expect(ushort commandId)
        {
            Packet found = null;
            BootTests.RunUntil(() =>
            {
                Packet packet;
                // Drains every packet that has arrived and discards the ones with other ids,
                // stopping at the first match. A packet the test wanted later is therefore lost if
                // it came before this one.
                while (found == null && Tcp.RecvPacket(out packet))
                    found = packet.CommandID == commandId ? packet : null;
                return found != null;
            }, 10);
            return found;
        }

        public void Dispose()
        {
            // Disconnecting lets the lobby server see the player leave.
            Tcp.Disconnect();
        }
    }

    [Fact]
    public void ChatLineComesBackToTheSendersChat()
    {
        // Sends a line through the chat popup and expects the server's echo to fill the All tab
        // and the mini chat. The input box must also be cleared.
        EnterLobby();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
        PopChat chat = PopChat.instance;
        chat.uiInput.value = "hello all";
        chat.SendBtnClick();
        BootTests.RunUntil(() => chat.objGrid[(int)EChatType.All].GetComponentInChildren<ChatItem>() != null);
        Assert.Equal("hello all", chat.objGrid[(int)EChatType.All].GetComponentInChildren<ChatItem>().uiText.text);
        Assert.Equal(string.Empty, chat.uiInput.value);
        Assert.Equal("hello all", UnityEngine.Object.FindObjectOfType<MiniChatting>().uiChat[0].uiText.text);
    }

    [Fact]
    public void AnEmptyChatEntrySendsNotItsPlaceholder()
    {
        EnterLobby();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
        PopChat chat = PopChat.instance;
        // Only the placeholder is set and the value stays empty. After two seconds of game time,
        // no chat item may appear.
        chat.uiInput.defaultText = "Enter a message";
        chat.SendBtnClick();
        Frames(60);
        Assert.Null(chat.objGrid[(int)EChatType.All].GetComponentInChildren<ChatItem>());
    }

    [Fact]
    public void WhisperReachesAnOnlinePlayerAndOneToAnOfflinePlayerIsReported()
    {
        // The first whisper goes to the connected peer, which must receive it. The second goes to
        // a name with no player, which must raise a system popup starting with that name.
        EnterLobby();
        using Peer peer = new Peer();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
        PopChat chat = PopChat.instance;
        chat.SetWhisperUser(peer.Nickname);
        chat.uiInput.value = "psst";
        chat.SendBtnClick();
        Packet whisper = peer.Expect((ushort)jalvoLiaProtocol.CHATWHISPER_ACT);
        string from = null, text = null;
        // The sender is read only to move the packet's read position to the text.
        whisper.Read(ref from);
        whisper.Read(ref text);
        Assert.Equal("psst", text);
        BootTests.RunUntil(() => chat.objGrid[(int)EChatType.Whisper].GetComponentInChildren<ChatItem>() != null);
        Assert.EndsWith("psst", chat.objGrid[(int)EChatType.Whisper].GetComponentInChildren<ChatItem>().uiText.text);

        // 40 frames is about 1.33 s of game time. That is longer than the one-second wait
        // EachWhisperWaitsAFullSecondForItsAnswer checks, so the first whisper's wait is over
        // before the second is sent.
        Frames(40);
        chat.SetWhisperUser("Nobody");
        chat.uiInput.value = "anyone?";
        chat.SendBtnClick();
        UI_BeforeLoadBundle system = Core.Presenter.Get<UI_BeforeLoadBundle>();
        BootTests.RunUntil(() => system.Popups.Exists(p => p.Message.StartsWith("Nobody")), 5);
    }

    [Fact]
    public void EachWhisperWaitsAFullSecondForItsAnswer()
    {
        EnterLobby();
        using Peer peer = new Peer();
        // Holding IsWaitRecvPacket for 20 frames (20 × 1/30 ≈ 0.67 s) delays the whisper's answer.
        // Doing it twice checks that each whisper gets its own wait.
        LobbyScene scene = (LobbyScene)Core.ScenePresenter;
        for (int i = 0; i < 2; i++)
        {
            // The answer is read two thirds of a second after the whisper.
            LobbyScene.IsWaitRecvPacket = true;
            scene.RequestChatWhisper(peer.Nickname, "slow");
            Frames(20);
            LobbyScene.IsWaitRecvPacket = false;
            Frames(3);
        }
        // A popup starting with the peer's name would mean a whisper was reported as undelivered.
        Assert.DoesNotContain(Core.Presenter.Get<UI_BeforeLoadBundle>().Popups, p => p.Message.StartsWith(peer.Nickname));
    }

    [Fact]
    public void SearchGameConnectsToTheGameServerAndItsStartNoticeLoadsTheMap()
    {
        // Starting a team deathmatch search must show the matchmaking popup. The game must then
        // move its TCP session to the game server and load the scene the battle room names.
        EnterLobby();
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, (int)jalvoLiaMode.Normal_Team_DeathMatch_Mode);
        MultiPvP.instance.OnClick_GameStart();
        Assert.True(PopMatchMaking.instance.IsShow());
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        BootTests.RunUntil(() => registry.BattleRoom != null && Net().TCP.ServerType == eServerType.GameServer);
        string map = registry.BattleRoom.DFBattleInfo.strSceneName;
        BootTests.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == map);
        // The lobby master's NetID must map to a player in the new battle room.
        Assert.NotNull(registry.BattleRoom.GetPlayer(registry.GetLobbyPlayer(UserSlotType.Master).NetID));
    }

    [Fact]
    public void CancelledSearchIsNeverMatched()
    {
        // Closing the matchmaking popup right after starting must not leave a stop popup behind.
        EnterLobby();
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, (int)jalvoLiaMode.Normal_Team_DeathMatch_Mode);
        MultiPvP.instance.OnClick_GameStart();
        PopMatchMaking.instance.OnClick_Close();
        Assert.False(PopMatchMaking.instance.IsShow());
        Assert.False(GlobalUI.instance.IsShow(EPopUpMenu.POP_Stop));
        // Waits the lobby's whole match delay plus one extra second. For example, a MatchWait of 3
        // s gives 90 + 30 = 120 frames.
        Frames((int)(BootTests.Lobby.MatchWait.TotalSeconds * 30) + 30);
        // No room is created and the session stays on the lobby server.
        Assert.Null(Core.Singleton.Get<GameRegistry>().BattleRoom);
        Assert.Equal(eServerType.LobbyServer, Net().TCP.ServerType);
    }

    // The party page with this player as its master, as its button opens it.
    private static PartyInviteInfo OpenPartyPage()
    {
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, (int)jalvoLiaMode.Normal_Team_DeathMatch_Mode);
        MultiPvP.instance.OnClick_PartyBtn();
        BootTests.RunUntil(() => LobbyUI.instance.GetCurrentPage() == ELobbyPage.MultiPVP_Party);
        // The registry's party info is read only after the page switch is seen, so the page's
        // setup has already run.
        return Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
    }

    private static string InviteOutcome()
    {
        // Waits for the invite result popup and returns its message. It closes the popup so the
        // next call waits for a new one, not this one.
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Invite_Obtain));
        string text = ((PopInviteObtain)GlobalUI.instance.FindPopup(EPopUpMenu.POP_Invite_Obtain)).uiMsg.text;
        GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Invite_Obtain);
        return text;
    }

    // The party page's invite to the friend, answered yes by the friend's client.
    private static PartyInviteInfo FormParty(User user, Peer friend)
    {
        PartyInviteInfo party = OpenPartyPage();
        // This is the same call the page's invite button makes, aimed at the peer's USN and
        // nickname.
        Assets.Scripts.GameNetwork.NetUtil.OnSend_NG_PARTY_INVITE_REQ(4, 5, 0, 4, friend.Usn, friend.Nickname);
        // The friend receives the invite under this id. It reads the party id, then the inviter's
        // USN, which must be this player.
        Packet invite = friend.Expect((ushort)LobbyIds.PartyResponseAck);
        uint partyId = 0;
        long from = 0;
        invite.Read(ref partyId);
        invite.Read(ref from);
        Assert.Equal((long)user.USN, from);
        // The yes answer repeats the party id and the inviter, then gives the friend's own details
        // in the same layout the invite tests send.
        friend.Send(LobbyIds.PartyResponseReq, p =>
        {
            p.Write((byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_YES); p.Write(partyId); p.Write(from); p.Write(user.NickName);
            p.Write(friend.Usn); p.Write(friend.Nickname); p.Write("CZ00001"); p.Write(0u); p.Write(0u); p.Write(0u);
            p.Write("AR00501"); p.Write((byte)1); p.Write((byte)0); p.Write((byte)0); p.Write(""); p.Write(""); p.Write(0u);
        });
        return party;
    }

    [Fact]
    public void PartyInviteReachesTheFriendAndTheirYesBringsThemIntoTheParty()
    {
        // The invite result must name the friend. The server-side party flag and the member list
        // must then both include them.
        User user = EnterLobby();
        using Peer friend = new Peer();
        PartyInviteInfo party = FormParty(user, friend);
        Assert.Contains(friend.Nickname, InviteOutcome());
        BootTests.RunUntil(() => party.bInParty_onServer && party.GetPartyMember(friend.Usn) != null);
        Assert.True(party.IsRoomMaster());
        // The friend's nickname must also show on one of the party page's slots.
        Assert.Contains(MultiPvP_Party.instance.GetComponentsInChildren<PartyItem>(), slot => slot.uiNickName.text == friend.Nickname);
    }

    [Fact]
    public void AcceptingAFriendsInviteTakesThisPlayerToTheirPartyPage()
    {
        User user = EnterLobby();
        using Peer master = new Peer();
        // Kept as an Action because the same invite is sent twice, once while busy and once when
        // free.
        Action invite = () => master.Send(LobbyIds.PartyInviteReq, p =>
        {
            p.Write((byte)4); p.Write((byte)5); p.Write((byte)0); p.Write((ushort)jalvoLiaMode.Normal_Team_DeathMatch_Mode); p.Write((long)user.USN); p.Write(user.NickName);
            p.Write(master.Usn); p.Write(master.Nickname); p.Write("CZ00001"); p.Write(0u); p.Write(0u); p.Write(0u);
            p.Write("AR00501"); p.Write((byte)1); p.Write((byte)1); p.Write((byte)0); p.Write(""); p.Write(""); p.Write(0u);
        });
        // While the day's attendance popup is up, the game answers busy by itself.
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.POP_Attendance));
        // The answer comes from the game without any input from the player.
        invite();
        byte answer = 0;
        master.Expect(LobbyIds.PartyInviteAck).Read(ref answer);
        Assert.Equal((byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_BUSY, answer);

        // With every popup closed, the second invite opens the accept prompt instead.
        GlobalUI.instance.AllClosePopup();
        invite();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Invite_Check));
        ((PopInviteCheck)GlobalUI.instance.FindPopup(EPopUpMenu.POP_Invite_Check)).OnClick_Accept();

        PartyInviteInfo party = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
        // Accepting must move this player to the party page with two members. The peer must be the
        // master and the mode must be the one in the invite.
        BootTests.RunUntil(() => LobbyUI.instance.GetCurrentPage() == ELobbyPage.MultiPVP_Party && party.partyMemberList.Count == 2);
        Assert.True(party.IsRoomMaster(master.Usn));
        Assert.Equal(jalvoLiaMode.Normal_Team_DeathMatch_Mode, (jalvoLiaMode)Core.Singleton.Get<GameRegistry>().ModeInfo.iFactoryIndex);
    }

    [Fact]
    public void AnInviteWhileInAPartyIsRefusedAndThePartyStaysAsItWas()
    {
        User user = EnterLobby();
        using Peer friend = new Peer();
        using Peer other = new Peer();
        PartyInviteInfo party = FormParty(user, friend);
        // InviteOutcome takes the friend's result popup, and closing every popup leaves this
        // player idle except for the party.
        InviteOutcome();
        BootTests.RunUntil(() => party.GetPartyMember(friend.Usn) != null);
        GlobalUI.instance.AllClosePopup();
        other.Send(LobbyIds.PartyInviteReq, p =>
        {
            p.Write((byte)4); p.Write((byte)5); p.Write((byte)0); p.Write((ushort)jalvoLiaMode.Normal_Team_DeathMatch_Mode); p.Write((long)user.USN); p.Write(user.NickName);
            p.Write(other.Usn); p.Write(other.Nickname); p.Write("CZ00001"); p.Write(0u); p.Write(0u); p.Write(0u);
            p.Write("AR00501"); p.Write((byte)1); p.Write((byte)1); p.Write((byte)0); p.Write(""); p.Write(""); p.Write(0u);
        });
        byte answer = 0;
        other.Expect(LobbyIds.PartyInviteAck).Read(ref answer);
        // A player already in a party refuses with this code, and the party keeps its two members
        // and its master.
        Assert.Equal((byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_READY_TO_PLAY, answer);
        Assert.Equal(2, party.partyMemberList.Count);
        Assert.True(party.IsRoomMaster());
    }

    [Fact]
    public void PartyStartWaitsUntilEveryMemberIsReadyThenTheWholePartyIsMatched()
    {
        // Party chat must reach the friend and show on the page first. A start while the friend is
        // not ready then only gives an invite result popup naming them.
        User user = EnterLobby();
        using Peer friend = new Peer();
        PartyInviteInfo party = FormParty(user, friend);
        BootTests.RunUntil(() => party.GetPartyMember(friend.Usn) != null);
        InviteOutcome();
        MultiPvP_Party.instance.uiChatting.chatInput.value = "ready up";
        MultiPvP_Party.instance.OnClick_PartyChat();
        friend.Expect((ushort)jalvoLiaProtocol.CHAT_MSG_ACT);
        BootTests.RunUntil(() => MultiPvP_Party.instance.uiChatting.textList.textLabel.text.Contains("ready up"));
        MultiPvP_Party.instance.OnClick_GameStart();
        Assert.Contains(friend.Nickname, InviteOutcome());

        // Once the friend sends ready and the game sees it, the second start opens matchmaking.
        // The friend then receives the start ack.
        friend.Send(LobbyIds.PartyReadyReq, p => p.Write((byte)1));
        BootTests.RunUntil(() => party.GetPartyMember(friend.Usn).IsReady());
        MultiPvP_Party.instance.OnClick_GameStart();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_MatchMaking));
        Packet ack = friend.Expect((ushort)eLobbyProtocol.PVP_START_ACK);
        byte result = 1;
        ushort map = 0;
        // The ack's fields are read in order: result, map, room, password, address, port, time,
        // net id.
        ack.Read(ref result);
        ack.Read(ref map);
        // The team deathmatch party plays one of the team maps, its members on one team.
        Assert.InRange(map, 3011, 3013);
        uint roomId = 0, password = 0, ip = 0, netId = 0;
        ushort port = 0, time = 0;
        ack.Read(ref roomId);
        ack.Read(ref password);
        ack.Read(ref ip);
        ack.Read(ref port);
        ack.Read(ref time);
        ack.Read(ref netId);
        // The friend enters the room with the net id, room id and password from the ack, sending
        // command 1 on its session and waiting for 2.
        friend.Send((ushort)1, p => { p.Write(netId); p.Write(roomId); p.Write(password); p.Write(friend.Usn); p.Write("key"); p.Write(""); p.Write(""); });
        Packet entered = friend.Expect(2);
        // Starts at 9 so a team value the answer leaves unread cannot pass as a match.
        byte team = 9;
        entered.Read(ref result);
        entered.Read(ref netId);
        entered.Read(ref port);
        entered.Read(ref team);
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        // The master's own entry answer sets the room's average level (1) with its team.
        BootTests.RunUntil(() => registry.BattleRoom != null && registry.BattleRoom.AverageLevel == 1);
        // The friend must be put on the master's team.
        Assert.Equal(registry.TeamID, team);
    }

    // Lobby ids the second player's client sends and reads that no enum of the game names publicly.
    private static class LobbyIds
    {
        public const ushort PartyInviteReq = 40015, PartyInviteAck = 40016, PartyResponseReq = 40017, PartyResponseAck = 40018, PartyReadyReq = 40024, ClanUpdateReq = 40035;
    }

    [Fact]
    public void InvitesToAnOfflinePlayerOrIntoAFullPartyAreRefusedWithTheReason()
    {
        // An invite to USN 1, with no player behind it, must report the player as not online.
        EnterLobby();
        using Peer friend = new Peer();
        OpenPartyPage();
        Assets.Scripts.GameNetwork.NetUtil.OnSend_NG_PARTY_INVITE_REQ(4, 1, 0, 4, 1, "Offline");
        Assert.Contains("not online", InviteOutcome());
        // The same call with 1 instead of the 5 that FormParty passes makes the invite to the
        // online friend fail with a message about members.
        Assets.Scripts.GameNetwork.NetUtil.OnSend_NG_PARTY_INVITE_REQ(4, 1, 0, 4, friend.Usn, friend.Nickname);
        Assert.Contains("members", InviteOutcome());
    }

    [Fact]
    public void AJoinTheMasterAcceptedReachesTheNewMemberWhoseClanPageAndClanChatFollow()
    {
        User user = EnterLobby();
        using Peer master = new Peer(77);
        // The web fake must know clan 77 with both members before the join event. Otherwise the
        // clan page would have no clan to load.
        WebClan clan = new WebClan { Id = 77, Name = "Wolves", Master = master.Nickname };
        clan.Members.AddRange(new[] { master.Usn, (long)user.USN });
        BootTests.Web.Clans.Add(clan);
        // The master's clan update announces this player's join to clan 77. It must raise a
        // message naming the clan.
        master.Send(LobbyIds.ClanUpdateReq, p =>
        {
            p.Write((long)user.USN); p.Write(user.NickName); p.Write((byte)CLAN_UPDATE_TYPE.CUT_JOIN); p.Write(77u); p.Write("Wolves"); p.Write(""); p.Write((byte)2);
        });
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        Assert.Contains("Wolves", PopMessage.instance.uiMsg.text);

        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainClan, 0);
        // The clan page must then load clan 77 as this player's clan.
        BootTests.RunUntil(() => ClanUtil.HasClan() && MainClan.instance.clanPage.gameObject.activeSelf);
        Assert.Equal(77u, ClanUtil.myClan.clid);

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
        // A line sent on the clan chat tab must reach the master tagged as clan chat.
        PopChat.instance.SetSelectClanChatType();
        PopChat.instance.uiInput.value = "hi clan";
        PopChat.instance.SendBtnClick();
        Packet line = master.Expect((ushort)jalvoLiaProtocol.CHAT_MSG_ACT);
        byte type = 0;
        line.Read(ref type);
        Assert.Equal((byte)eCHATTING_TYPE.CLAN, type);
    }

    // The game adds the friend and tells the lobby server, then the friend page shows them online.
    private static stFriendInfo AddFriendAndOpenFriendPage(Peer friend)
    {
        SFManager sf = Core.Presenter.Get<SFManager>();
        bool? added = null;
        // Runs the add as a coroutine and waits for its callback result.
        sf.StartCoroutine(sf.AddFriend(friend.Usn, false, ok => added = ok));
        BootTests.RunUntil(() => added != null);
        Assert.True(added);
        // Records the request from the friend's side through ClanJobTests.Send, which must return
        // 1. The lobby server is then told about the new friend.
        Assert.Equal(1, ClanJobTests.Send(76, friend.Usn, Core.Singleton.Get<GameRegistry>().User.USN, "N"));
        ((LobbyScene)Core.ScenePresenter)._FriendAddReq(friend.Usn);
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainFriend, 0);
        BootTests.RunUntil(() => Main_Friend.Instance != null && Main_Friend.Instance.uiFriendCount.text == "1");
        stFriendInfo info = Core.Singleton.Get<GameRegistry>().User.friendData[FriendTab.AllFriendList][0];
        // The friend counts as added only after the page shows one friend and their entry turns
        // online.
        BootTests.RunUntil(() => info.isOnline);
        return info;
    }

    [Fact]
    public void AnAddedFriendShowsOnTheFriendPageOnlineWhileTheirClientIsConnected()
    {
        EnterLobby();
        using Peer friend = new Peer();
        stFriendInfo info = AddFriendAndOpenFriendPage(friend);
        Assert.Equal(friend.Usn, info.usn);
        // The friend's row label must read like "User42 Lv.1 (online)".
        Assert.Contains(Main_Friend.Instance.friendGrid.GetComponentsInChildren<UILabel>(true), l => l.text == friend.Nickname + " Lv.1 (online)");
    }

    [Fact]
    public void AnOnlinePlayersRequestAcceptedStaysOnTheFriendsTab()
    {
        User user = EnterLobby();
        using Peer friend = new Peer();
        // The request from the friend must show on the AnswerList tab before it is accepted there.
        Assert.Equal(1, ClanJobTests.Send(76, friend.Usn, user.USN, "N"));
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainFriend, 0);
        Main_Friend.Instance.OnClick_AcceptList();
        BootTests.RunUntil(() => Main_Friend.Instance.nowTab == FriendTab.AnswerList && Main_Friend.Instance.uiFriendCount.text == "1");
        Main_Friend.Instance.AddFriend(friend.Usn, friend.Nickname);
        BootTests.RunUntil(() => Core.Presenter.Get<SFManager>().isOnlineFriend(friend.Usn));
        // After the friend comes online, one more second of game time must leave the count at 1.
        Frames(30);
        Assert.Equal("1", Main_Friend.Instance.uiFriendCount.text);
    }

    [Fact]
    public void RemovingAFriendTakesThemOffTheFriendPage()
    {
        EnterLobby();
        using Peer friend = new Peer();
        AddFriendAndOpenFriendPage(friend);
        // Deleting must empty both the page's count and the registry's list, and drop the friend
        // from the online set.
        Main_Friend.Instance.DeleteFriend(friend.Usn);
        BootTests.RunUntil(() => Main_Friend.Instance.uiFriendCount.text == "0");
        Assert.Empty(Core.Singleton.Get<GameRegistry>().User.friendData[FriendTab.AllFriendList]);
        Assert.False(Core.Presenter.Get<SFManager>().isOnlineFriend(friend.Usn));
    }

    [Fact]
    public void ARestartClosesThePlayersLobbyConnection()
    {
        EnterLobby();
        // The lobby session is taken before the restart, so the assertion checks this same session
        // closed.
        TCP session = Net().TCP;
        Core.Presenter.Get<PluginManager>().RestartGame();
        Assert.False(session.IsConnected());
    }

    private static Assets.Scripts.GameNetwork.GameNet Net()
    {
        // Shortcut to the game's network singleton, read afresh on each call.
        return Core.Singleton.Get<Assets.Scripts.GameNetwork.GameNet>();
    }
}
