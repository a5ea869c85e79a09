using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Cores.Commands;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Scenes;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.Sound;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Scenes;
using Assets.Scripts.User;
using UnityEngine;
using Assets.Scripts.Clan;
using System.Linq;
using Assets.Scripts.GameNetwork.Data;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Utility;

public class LobbyScene : BaseScene {
    public static bool IsLobbyServerConnected { get; set; }
    public static bool IsWaitRecvPacket { get; set; } // Tutorial에서 Read하고 싶지 않을때


    #region BGM
    public BGMSound _BGMSound;
    #endregion

    private List<NoticeInfo> _noticeList = new List<NoticeInfo>();

    private UserTokenChecker _UserTokenChecker = null;
    private bool _isChatWhiperReq=false;
    private float _ChatWhiperWaitAccumTime;
    private string _whiperTargetUserName;

    #region Unity Methods
    protected override void Awake() {
        base.Awake();
    }

    public override void Release() {
        base.Release();

    }

    public override void Initialize() {
        base.Initialize();

        #region BGM
        _BGMSound = Element.Presenter.Add<BGMSound>(transform);

        StartCoroutine(_LoadBundle());
        #endregion

        #region UISound

        UISound = Element.Presenter.Add<UISound>(transform);
        #endregion

        var opt = FindObjectOfType<PostEffectOptionCheck>();
        opt.enabled = Core.Singleton.Get<Option>().PostEffect;


        Core.Presenter.Get<PluginManager>().GameStarted();
        Core.Singleton.Get<Option>().ApplyChatting();

        _UserTokenChecker = this.gameObject.AddComponent<UserTokenChecker>();
        StartCoroutine(_UserTokenChecker.Start_UserTokenChecker());



        Core.Singleton.Get<Option>().ResetGraphic();
        Core.Singleton.Get<Option>().SetSceneFog(RenderSettings.fog);
       
        if (FindObjectOfType<FxPro>() != null && RenderSettings.fog && FindObjectOfType<FxPro>().ColorEffectsEnabled && FindObjectOfType<FxPro>().FogStrength > 0)
            RenderSettings.fog = false;

        OnCheckStartAnnouncementNotice();
        _InitializeNetwork();
        ConnectLobbyServer_Req();

        if (!Util.IsGameEngineDev())
            StartCoroutine(RetryConnectLobbyServer());


        Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
        if (!user.season_reset)
            StartCoroutine(Process_SeasonReset());
        else
            user.season_reset = false;
    }



    #region BGM
    public void PlayBGM() {
        if (null != _BGMSound) {
            _BGMSound.Play();
        }
    }

    public void PlayBGM(params object[] parameters) {
        var gameobjectList = parameters[0] as List<GameObject>;
        try {
            var audio = gameobjectList[0].GetComponent<AudioSource>();
            if (null != audio) {
                audio.loop = true;
                audio.volume = 0.5f;
                audio.Play();
            }
        }
        catch (Exception e) {
        }
    }
    IEnumerator _LoadBundle() {
        Util.LogWrite_ProcessTime_Start();

        ResourceManager rm = Core.Presenter.Get<ResourceManager>();
        if (rm.UseAssetBundle) {
            yield return StartCoroutine(rm.LoadAssetBundle("Lobby"));
            yield return StartCoroutine(rm.LoadAssetBundle("SND_Character"));
            yield return StartCoroutine(rm.LoadAssetBundle("FX_Weapons_Muzzle_BulletTrail"));
        }

        Util.LogWrite_ProcessTime_End("LobbyScene.Lobby load");

        Util.LogWrite_ProcessTime_Start();
        GameObject lobby_prefab = rm.Get("Lobby", "LobbyUI", ResourceManager.ResourceCategory.UI, typeof(GameObject)) as GameObject;
        Instantiate(lobby_prefab);
        LoadComplete();
        PlayBGM();
        Util.LogWrite_ProcessTime_End("LobbyScene.LobbyUI load");

#if !(UNITY_EDITOR)
        Core.Presenter.Get<UI_BeforeLoadBundle>().End_LoadWaitUI();
#endif

        yield return null;
    }
    #endregion

    protected override void Update() {
        if (Core.Process.Enable) {
            _ProcessTCPMessage();
        }

        OnUpdateReceiveWhisper();
    }
    #endregion

    #region Handler
    
    public void StartGameMatch() {
        _StartGameMatch(Util.IsInParty_onServer());
    }

    public void StartSingleGame() {
        Registry.BattleRoom = new BattleRoom();
        var _random = UnityEngine.Random.Range(0, 2);
        if (_random == 0)
            _random = 3002;
        else if (_random == 1)
            _random = 3003;

        Registry.BattleRoom.DFBattleInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfBattleInfo>(_random);

        if (MultiPvP.instance.PvpBotDeathMatch.matchtype == PVPBotDeathMatchTab.eMatchType.Team) {

        } else if (PVPBotDeathMatchTab.eMatchType.Single == MultiPvP.instance.PvpBotDeathMatch.matchtype) {

        }

        UIUtil.ShowLoadingUI();
        _TempGameUserList();
        _GameStartNotice(null);
    }


    public void StartTraningMode() {
        Registry.BattleRoom = new BattleRoom();
        Registry.BattleRoom.DFBattleInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfBattleInfo>(3901);

        Registry.ModeInfo.modeType = eModeType.Training;
        Registry.ModeInfo.matchType = eMatchType.Count;

        UIUtil.ShowLoadingUI();
        _GameStartNotice(null);
    }

    private void _StartGameMatch(bool bPartyMatch) {
        if (!bPartyMatch) {
            _SearchGameReq();
        }
    }

    #endregion

    #region Networks
    private void _InitializeNetwork() {
        SFManager manager = Core.Presenter.Get<SFManager>();

        Net.IP = manager.GameServerInfo.pvp_ip;
        Net.Port = (ushort)manager.GameServerInfo.pvp_port;

        InGameScene.IsServerDisconnected = false;
    }

    public bool ConnectLobbyServer_Req() {

        IsLobbyServerConnected = false;

        if (Net.TCP.IsConnected()) {
            Net.TCP.Disconnect();
            System.Threading.Thread.Sleep(10);
        }

        if (!Net.TCP.Connect(Net.IP, Net.Port, eServerType.LobbyServer)) {
            return false;
        }
        Packet packet = Net.TCP.GetPacketForSend();
        packet.Write(Net.ProtocolVersion);
        packet.Write(Registry.User.AuthKey);
        packet.Write((long)Registry.User.USN);
        packet.Write((byte)Registry.User.VIP_Level);

        if (ClanUtil.HasClan()) {
            packet.Write(ClanUtil.myClan.clid);
            packet.Write(ClanUtil.myClan.clanName);
            packet.Write(ClanUtil.myClan.clanMarkInfo.ConvertToString());
        } else {
            packet.Write((uint)0);
            packet.Write(string.Empty);
            packet.Write(string.Empty);
        }

        Net.TCP.SendPacket((ushort)eLobbyProtocol.CTL_CONNECT_REQ);
        IsWaitRecvPacket = false;
        return true;
    }

    private IEnumerator RetryConnectLobbyServer() {
        while(true) {
            yield return new WaitForSeconds(5.0f);

            if (!IsLobbyServerConnected)
                ConnectLobbyServer_Req();
        }
    }

    IEnumerator Process_SeasonReset() {
        SFManager sfm = Core.Presenter.Get<SFManager>();
        sfm.SeasonResetProgress = ESeasonResetStep.None;

        TimeSpan tSpan = sfm.SeasonInfo.endDate - System.DateTime.Now;

        if (tSpan.TotalSeconds <= 0) {
            yield return StartCoroutine(Do_SeasonReset());
            yield break;
        }

        if (tSpan.TotalMinutes > 180) {
            yield break;
        }

        if (tSpan.TotalSeconds > 4200){
            float wait_time = (float)tSpan.TotalSeconds - 600.0f - 3600.0f;
            yield return new WaitForSeconds(wait_time);
        }

        while (true){
            tSpan = sfm.SeasonInfo.endDate - System.DateTime.Now;
            float remainTime = (float)tSpan.TotalSeconds;
            if (remainTime <= 0.0f) {
                yield return StartCoroutine(Do_SeasonReset());
                yield break;
            }
            else if(remainTime <= 3600.0f){
                sfm.SeasonResetProgress = ESeasonResetStep.InProgress;
            }
            else if (remainTime <= 4200.0f) {
                sfm.SeasonResetProgress = ESeasonResetStep.Ten_Minutes_Left;
            }
            yield return new WaitForSeconds(5.0f);
        }
    }

    IEnumerator Do_SeasonReset() {
        yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetSeasonInfo((bool bSuccess) => { return; }));
        yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetUserInfo((long)Core.Singleton.Get<GameRegistry>().User.USN, (bool bSuccess) => { return; }));

        Core.Presenter.Get<SFManager>().SeasonResetProgress = ESeasonResetStep.Completed;
    }

    #endregion
    #region Packet

    private void _ProcessTCPMessage() {
        if (IsWaitRecvPacket) {
            return;//튜토리얼에서 패킷수신 일시 strop !!
        }
        if (Net == null) {
            return;
        }
        Packet packet = null;
        while (Net.TCP.RecvPacket(out packet)) {
            switch(packet.CommandID) {
                case (ushort)eLobbyProtocol.CTL_CONNECT_ACK:            _ConnectLobbyServer_Ack(packet);            break;

                case (ushort)eLobbyProtocol.PVP_START_ACK:              UILobbyVoiceEnterButton.GameStart = true; _SearchGameAck(packet);               break;

                case (ushort)eLobbyProtocol.CTL_ITEM_GET_ANNOUNCE_ACK:  _ItemGetAnnouncementAck(packet);            break;
                case (ushort)eLobbyProtocol.CTL_GM_ANNOUNCE_NOTICE:     _AnnouncementNotice(packet);                break;


                case (ushort)eLobbyProtocol.CTL_FRIEND_ONLINE_ACK:      _FriendOnline_Ack(packet);                  break;
                case (ushort)eLobbyProtocol.CTL_FRIEND_OFFLINE_ACK:     _FriendOffline_Ack(packet);                 break;

                case (ushort)jalvoLiaProtocol.CONNECT_ACK:                 _ConnectGameServer_Ack(packet);             break;
                    
                case (ushort)jalvoLiaProtocol.NTF_ENTER_USER:              _EnterGameUserNotice(packet);               break;
                case (ushort)jalvoLiaProtocol.GAME_USER_LIST_NOTICE:       _GameUserListNotice(packet);                break;

                case (ushort)jalvoLiaProtocol.GAME_START_NOTICE:           _GameStartNotice(packet);                   break;

                case (ushort)jalvoLiaProtocol.CHAT_NEXTSERVER_ACT:         _ChatNextServerAct(packet);                 break;
                case (ushort)jalvoLiaProtocol.CHAT_ENTER_ACT:              _ChatEnterAct(packet);                      break;
                case (ushort)jalvoLiaProtocol.CHAT_MSG_ACT:                _ChatMsgAct(packet);                        break;
                case (ushort)jalvoLiaProtocol.CHATWHISPER_ACT:             _ChatWhisperAct(packet);                    break;
                case (ushort)jalvoLiaProtocol.CHATWHISPER_SUCCESS_ACK:     _ChatWhisperSuccessAck(packet);             break;

                default:                                        NetUtil.ProcessRecvPacket_Lobby(packet);    break;
            }
        }
    }
    #endregion
    #region RECV

    private void _ConnectLobbyServer_Ack(Packet packet) {
        byte bAccount = 0;
        packet.Read(ref bAccount);
        if (bAccount != (byte)eCONNECT_RESULT.SUCCESS) {
            string errMsg = Util.GetStringLanguageTable(10029);
            Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_ErrorAndQuit(errMsg);
            return;
        }

        uint netId = 0;
        packet.Read(ref netId);
        Registry.GetLobbyPlayer(UserSlotType.Master).NetID = netId;

        IsLobbyServerConnected = true;

        List<stFriendInfo> friend_list = Core.Singleton.Get<GameRegistry>().User.friendData[FriendTab.AllFriendList];
        List<stFriendInfo> _total_Friendlist = new List<stFriendInfo>();

        for (int i = 0; i < friend_list.Count; i += 100) {
            _total_Friendlist.Clear();
            for (int z = Mathf.Min(i + 100, friend_list.Count), j = i; j < z; ++j) {
                _total_Friendlist.Add(friend_list[j]);
            }
            _FriendOnlineInfo_Req(_total_Friendlist);
        }
    }

    #region GameServer
    private void _SearchGameReq() {
        Packet packet = Net.TCP.GetPacketForSend();

        var _short_tutorial_complete = Util.IsAllTutorialCompleted() ? (byte)0 : (byte)1;

        var _match = (byte)Registry.ModeInfo.matchType;
        var _ptype = (byte)Registry.ModeInfo.playType;
        var _mtype = (byte)Registry.ModeInfo.modeType;
        packet.Write((byte)Registry.ModeInfo.maxUser);
        packet.Write((ushort)0);//Use Unused (mapIndex)
        packet.Write(_short_tutorial_complete);
        packet.Write(_match);
        packet.Write(_ptype);
        packet.Write(_mtype);

        Net.TCP.SendPacket((ushort)eLobbyProtocol.PVP_START_REQ);
    }

    private void _SearchGameAck(Packet packet) {
        PopMatchMaking.instance.OnGameStart();
        GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Stop);

        byte bResult = 0;
        packet.Read(ref bResult);
        if (bResult != (byte)SEARCHGAME_RESULT.OK) {
            if (bResult == (byte)SEARCHGAME_RESULT.MATCHING_FAIL) {
                return;
            }

            string msg = UIUtil.ParseErrCode_PvP_SearchGame((SEARCHGAME_RESULT)bResult);
            OnError_SearchGameAck(msg);
            return;
        }

        ushort nGameInfoIndex = 0;
        uint gameRoomID = 0;
        uint gameRoomPW = 0;
        uint gameServerIP = 0;
        ushort gameServerPort = 0;
        ushort gamePlayTime = 0;
        uint NetID = 0;

        packet.Read(ref nGameInfoIndex);
        packet.Read(ref gameRoomID);
        packet.Read(ref gameRoomPW);
        packet.Read(ref gameServerIP);
        packet.Read(ref gameServerPort);
        packet.Read(ref gamePlayTime);
        packet.Read(ref NetID);

        Registry.GetLobbyPlayer(UserSlotType.Master).NetID = NetID;
        Registry.GameRoomID = gameRoomID;

        Registry.BattleRoom = new BattleRoom();


        if(Util.IsBotDeathMatch()) {
            int index = Registry.PartyInviteInfo.modeInfoIndex;

            Registry.BattleRoom.DFBattleInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfBattleInfo>(index);
        } else { 
            Registry.BattleRoom.DFBattleInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfBattleInfo>(nGameInfoIndex);
        }
        Registry.ModeInfo.GamePlayTime = gamePlayTime;

        Net.TCP.Disconnect();
        System.Threading.Thread.Sleep(10);

        var gameServerIPStr = new IPAddress(BitConverter.GetBytes(gameServerIP)).ToString();

        bool res = _ConnectGameServer_Req(gameServerIPStr, gameServerPort, gameRoomID, gameRoomPW);
        if (!res) {
            IsLobbyServerConnected = false;
            string msg = Util.GetStringLanguageTable(171);
            OnError_SearchGameAck(msg);
        }
    }

    void OnError_SearchGameAck(string msg = null) {
        GlobalUI.instance.PopUpClose();
        if (!string.IsNullOrEmpty(msg)) {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, msg);
        }
    }

    private bool _ConnectGameServer_Req(string gameserverIP, ushort gameserver_port, uint gameroomID, uint gameroomPW) {
        if (!Net.TCP.Connect(gameserverIP, gameserver_port, eServerType.GameServer)) {
            return false;
        }

        Packet packet = Net.TCP.GetPacketForSend();

        packet.Write(Registry.GetLobbyPlayer(UserSlotType.Master).NetID);
        packet.Write(gameroomID);
        packet.Write(gameroomPW);
        packet.Write((long)Registry.User.USN);
        packet.Write(Registry.User.AuthKey);

        if (ClanUtil.HasClan()) {
            packet.Write(ClanUtil.myClan.clanName);
            packet.Write(ClanUtil.myClan.clanMarkInfo.ConvertToString());
        } else {
            packet.Write(string.Empty);
            packet.Write(string.Empty);
        }

        packet.Write((int)PluginUtils.GetOS_Code());

        Net.TCP.SendPacket((ushort)jalvoLiaProtocol.CONNECT_REQ);
        
        return true;
    }

    IEnumerator CheckGameStartSuccess() {
        yield return new WaitForSeconds(10.0f);

        UIUtil.ShowLoadingUI(false);
        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_RetryConnect_LobbyServer();
    }

    private void _ConnectGameServer_Ack(Packet packet) {
        byte bResult = 0;
        packet.Read(ref bResult);
        if (bResult != (byte)eCONNECT_RESULT.SUCCESS) {
            string msg = UIUtil.ParseErrCode_PvP_SearchGame((SEARCHGAME_RESULT)bResult);
            OnError_SearchGameAck(msg);

            ConnectLobbyServer_Req();
            return;
        }


        /////////////////////////////////////////////////////////////
        //게임시작
        Core.Presenter.Get<UI_BeforeLoadBundle>().CloseAllPopups();
        GlobalUI.instance.PopUpClose();
        UIUtil.ShowLoadingUI();
        /////////////////////////////////////////////////////////////


        uint NetID = 0;
        ushort gameUdpPort = 0;
        byte teamID = 0;
        byte seatIndex = 0;
        uint averageLevel = 0;
        ushort averageRanking = 0;

        packet.Read(ref NetID);
        packet.Read(ref gameUdpPort);
        packet.Read(ref teamID);
        packet.Read(ref seatIndex);
        packet.Read(ref averageLevel);
        packet.Read(ref averageRanking);

        if (Util.IsIndividualPlay()) {
            if (Core.Singleton.Get<GameRegistry>().IsLocal(NetID)) {
                teamID = (byte)0;
            } else {
                teamID = (byte)1;
            }
        }

        Registry.GetLobbyPlayer(UserSlotType.Master).NetID = NetID;
        Registry.GameUDPPort = gameUdpPort;
        Registry.TeamID = teamID;
        Registry.SeatIndex = seatIndex;
        Registry.BattleRoom.AverageLevel = (int)averageLevel;
        Registry.BattleRoom.AverageRank = averageRanking;

        _MyMasterCharInfoReq();
    }

    void _MyMasterCharInfoReq() {
        GameRegistry gameRegistry = Core.Singleton.Get<GameRegistry>();
        Assets.Scripts.User.User user = gameRegistry.User;
        LobbyPlayer lobbyPlayer = gameRegistry.GetLobbyPlayer(UserSlotType.Master);
        Packet packet = Net.TCP.GetPacketForSend();

        packet.Write((uint)lobbyPlayer.CharacterInvenData.isn);

        if (gameRegistry.GetLobbyPlayer(user.lSelectedCharacterISN) != null) {
            var itemcode = gameRegistry.GetLobbyPlayer(user.lSelectedCharacterISN).CharacterInvenData.itemcode;
            packet.Write(itemcode);
        } else {
            packet.Write(lobbyPlayer.CharacterInvenData.itemcode);
        }

        packet.Write((uint)lobbyPlayer.CharacterInvenData.exp);

        uint hp = Math.Max(lobbyPlayer.CharacterInvenData.hp, 100);
        packet.Write(hp);

        int nUserLevel = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, lobbyPlayer.CharacterInvenData.exp);
        nUserLevel = Math.Max(nUserLevel, 10);
        packet.Write((uint)nUserLevel);

        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.helmet_isn);
        packet.Write(lobbyPlayer.CharacterInvenData.armor.helmet_itemcode);
        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.helmet_level);

        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.body_isn);
        packet.Write(lobbyPlayer.CharacterInvenData.armor.body_itemcode);
        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.body_level);

        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.pants_isn);
        packet.Write(lobbyPlayer.CharacterInvenData.armor.pants_itemcode);
        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.pants_level);

        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.glove_isn);
        packet.Write(lobbyPlayer.CharacterInvenData.armor.glove_itemcode);
        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.glove_level);

        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.boots_isn);
        packet.Write(lobbyPlayer.CharacterInvenData.armor.boots_itemcode);
        packet.Write((uint)lobbyPlayer.CharacterInvenData.armor.boots_level);

        

        WeaponInven[] equippedWeapon = lobbyPlayer.GetEquippedWeapon(user);
        if (equippedWeapon.Length == 2) {
            for (int i = 0; i < equippedWeapon.Length; ++i) {
                packet.Write((uint)equippedWeapon[i].isn);
                packet.Write(equippedWeapon[i].itemcode);
                packet.Write((uint)equippedWeapon[i].exp);
                packet.Write((uint)equippedWeapon[i].part.a_level);
                packet.Write((uint)equippedWeapon[i].part.b_level);
                packet.Write((uint)equippedWeapon[i].part.c_level);
                packet.Write((uint)equippedWeapon[i].part.d_level);
                packet.Write((uint)equippedWeapon[i].part.e_level);
            }
        } else {
            return;
        }

        var equippedData = lobbyPlayer.EquipData;
        var skillData = equippedData.GetItemSkillData(0);

        if (skillData != null) {
            packet.Write((uint)skillData.skill_isn_01);
            packet.Write(skillData.skill_01);
            packet.Write(skillData.skill_count_01);


            packet.Write((uint)skillData.skill_isn_02);
            packet.Write(skillData.skill_02);
            packet.Write(skillData.skill_count_02);


            packet.Write((uint)skillData.skill_isn_03);
            packet.Write(skillData.skill_03);
            packet.Write(skillData.skill_count_03);
        }

        Net.TCP.SendPacket((ushort)jalvoLiaProtocol.MY_MASTERCHAR_INFO_REQ);
    }

    private void _EnterGameUserNotice(Packet packet) {
        Player player = _ParsingUserData(packet);
        _ParsingCharacterData(packet, player);

        List<ActorArmor> armorList = new List<ActorArmor>();
        _ParsingArmorData(packet, armorList);
        _ParsingArmorData(packet, armorList);
        _ParsingArmorData(packet, armorList);
        _ParsingArmorData(packet, armorList);
        _ParsingArmorData(packet, armorList);
        player.EquippedArmor = armorList.ToArray();

        _ParsingWeaponData(packet, player);
        _ParsingSkillData(packet, player);
    }

    private void _GameUserListNotice(Packet packet) {
        uint hostId = 0;
        packet.Read(ref hostId);
        Registry.HostID = hostId;
        byte bCount = 0;
        packet.Read(ref bCount);
        for (int i = 0; i != bCount; ++i) {
            Player player = _ParsingUserData(packet);
            _ParsingCharacterData(packet, player);

            List<ActorArmor> armorList = new List<ActorArmor>();
            _ParsingArmorData(packet, armorList);
            _ParsingArmorData(packet, armorList);
            _ParsingArmorData(packet, armorList);
            _ParsingArmorData(packet, armorList);
            _ParsingArmorData(packet, armorList);
            player.EquippedArmor = armorList.ToArray();

            _ParsingWeaponData(packet, player);
            _ParsingSkillData(packet, player);
        }
    }

    private Player _ParsingUserData(Packet packet) {
        byte bMaster = 0;
        uint nNetworkID = 0;
        string strUserName = string.Empty;
        byte nTeamID = 0;
        byte nSeatIndex = 0;
        uint nExp = 0;
        int averageRank = 0;
        int averageLevel = 0;
        string guildName = string.Empty;
        string guildMarkInfo = string.Empty;
        int totalRank = 0;

        packet.Read(ref bMaster);
        packet.Read(ref nNetworkID);
        packet.Read(ref strUserName);
        packet.Read(ref nTeamID);
        packet.Read(ref nSeatIndex);
        packet.Read(ref nExp);
        packet.Read(ref averageRank);
        packet.Read(ref averageLevel);
        packet.Read(ref guildName);
        packet.Read(ref guildMarkInfo);

        packet.Read(ref totalRank);

        byte level = (byte)Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, (int)nExp);

        if (Util.IsIndividualPlay()) {
            if (Core.Singleton.Get<GameRegistry>().IsLocal(nNetworkID)) {
                nTeamID = 0;
            } else {
                nTeamID = 1;
            }
        }

        return Registry.BattleRoom.CreatePlayerMulti(nNetworkID, strUserName, bMaster == 1 ? true : false, nTeamID, nSeatIndex, level, averageRank, averageLevel, guildName, guildMarkInfo, totalRank);
    }

    private void _ParsingCharacterData(Packet packet, Player player) {
        uint nISN = 0;
        string strCode = string.Empty;
        uint nExp = 0;
        uint nHP = 0;
        int nLevel = 0;

        packet.Read(ref nISN);
        packet.Read(ref strCode);
        packet.Read(ref nExp);
        packet.Read(ref nHP);
        packet.Read(ref nLevel);

        player.CharInven = new CharacterInven();
        player.CharInven.isn = nISN;
        player.CharInven.itemcode = strCode;
        player.CharInven.exp = (int)nExp;
        player.CharInven.hp = nHP;

        if (Util.IsBotDeathMatch() && player.IsAI) {
            player.CharInven.itemcode = "CZ00099";
        }
        player.CharInven.level = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, player.CharInven.exp);
    }

    private void _ParsingArmorData(Packet packet, List<ActorArmor> result) {
        uint isn = 0;
        string itemcode = string.Empty;
        uint factoryLevel = 0;

        packet.Read(ref isn);
        packet.Read(ref itemcode);
        packet.Read(ref factoryLevel);

        int item_isn = SFManager.GetFactoryIndexFromItemCode(itemcode);
        dfArmorInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfArmorInfo>(item_isn);

        ActorArmor armor = new ActorArmor(item, (int)factoryLevel);
        result.Add(armor);
    }

    private void _ParsingCartridgeData(Packet packet, Player player) {
        uint nISN = 0;
        string strItemCode = string.Empty;
        string strCartridgeAttr = string.Empty;
        string strCartridgeType = string.Empty;
        uint nCartridgeValue = 0;

        player.EquippedCartridge = new CartridgeInven[2];
        for (int i = 0; i != 2; ++i) {
            packet.Read(ref nISN);
            packet.Read(ref strItemCode);
            packet.Read(ref strCartridgeAttr);
            packet.Read(ref strCartridgeType);
            packet.Read(ref nCartridgeValue);
            player.EquippedCartridge[i].itemcode = strItemCode;
            player.EquippedCartridge[i].cattr = strCartridgeAttr;
            player.EquippedCartridge[i].ctype = strCartridgeType;
            player.EquippedCartridge[i].cvalue = (int)nCartridgeValue;
        }
    }

    private void _ParsingWeaponData(Packet packet, Player player) {
        uint isn = 0;
        string itemcode = string.Empty;
        uint item_exp = 0;

        uint aLevel = 0;
        uint bLevel = 0;
        uint cLevel = 0;
        uint dLevel = 0;
        uint eLevel = 0;


        player.EquippedWeapon = new WeaponInven[2];
        for (int i = 0; i != 2; ++i) {
            packet.Read(ref isn);
            packet.Read(ref itemcode);
            packet.Read(ref item_exp);
            packet.Read(ref aLevel);
            packet.Read(ref bLevel);
            packet.Read(ref cLevel);
            packet.Read(ref dLevel);
            packet.Read(ref eLevel);


            player.EquippedWeapon[i].itemcode = itemcode;
            player.EquippedWeapon[i].exp = (int)item_exp;
            player.EquippedWeapon[i].part.a_level = (int)aLevel;
            player.EquippedWeapon[i].part.b_level = (int)bLevel;
            player.EquippedWeapon[i].part.c_level = (int)cLevel;
            player.EquippedWeapon[i].part.d_level = (int)dLevel;
            player.EquippedWeapon[i].part.e_level = (int)eLevel;
        }
    }

    private void _ParsingSkillData(Packet packet, Player player) {
        uint nISN = 0;
        string strCode = string.Empty;
        uint nCount = 0;
        uint nISN2 = 0;
        string strCode2 = string.Empty;
        uint nCount2 = 0;
        uint nISN3 = 0;
        string strCode3 = string.Empty;
        uint nCount3 = 0;

        packet.Read(ref nISN);
        packet.Read(ref strCode);
        packet.Read(ref nCount);
        packet.Read(ref nISN2);
        packet.Read(ref strCode2);
        packet.Read(ref nCount2);
        packet.Read(ref nISN3);
        packet.Read(ref strCode3);
        packet.Read(ref nCount3);

        if (!Core.Singleton.Get<GameRegistry>().IsLocal(player.NetID)) {
            EquipItemSkill equippedSkill = player.EquipData.GetItemSkillData(0);

            equippedSkill.skill_01 = strCode;
            equippedSkill.skill_count_01 = nCount;
            equippedSkill.skill_isn_01 = nISN;

            equippedSkill.skill_02 = strCode2;
            equippedSkill.skill_count_02 = nCount2;
            equippedSkill.skill_isn_02 = nISN2;

            if (!string.IsNullOrEmpty(equippedSkill.skill_01))
                equippedSkill.skill_index_01 = Util.GetFactoryIndexFromItemCode(equippedSkill.skill_01);
            if (!string.IsNullOrEmpty(equippedSkill.skill_02))
                equippedSkill.skill_index_02 = Util.GetFactoryIndexFromItemCode(equippedSkill.skill_02);
        }
    }

    private void _GameStartNotice(Packet packet) {
        if (packet != null) {
            uint averageLevel = 0;
            uint averageRanking = 0;
            packet.Read(ref averageLevel);
            packet.Read(ref averageRanking);

            Registry.BattleRoom.AverageLevel = (int)averageLevel;
            Registry.BattleRoom.AverageRank = (ushort)averageRanking;
        }

        GlobalUI.instance.ClearSceneCategoryObjects();
        var command = new TransitionSceneCommand(Registry.BattleRoom.DFBattleInfo.strSceneName);
        command.CommandScript(Scene.InGame.ToString());
        Core.PushCommand(command);
    }
    #endregion
    #region ChatServer
    public void ConnectChatServer() {
        _ConnectChatServer();
    }

    public bool IsChatConnected() {
        return Net.TCP.IsConnected();
    }

    private void _ConnectChatServer() {
    }

    public void RequestChatMessage(byte type, string text) {
        _RequestChatMessage(type, text);
    }

    public void RequestChatWhisper(string targetUserName, string msg) {
        Packet packet = Net.TCP.GetPacketForSend();
        packet.Write(targetUserName);
        packet.Write(msg);
        Net.TCP.SendPacket((ushort)eLobbyProtocol.CTL_CHATWHISPER_REQ);

        _isChatWhiperReq = true;
        _ChatWhiperWaitAccumTime = 0;
        _whiperTargetUserName = targetUserName;
    }

    private void _RequestChatMessage(byte type, string text) {
        if (type == (byte)eCHATTING_TYPE.TEAM) {
            NetUtil.OnSend_NG_CHAT_MSG_REQ(type, text);
            return;
        }

        GameCheat.EnterCheat(text);

        Packet packet = Net.TCP.GetPacketForSend();
        if (type == (byte)0) {
            type = (byte)1;
        } else if (type == (byte)1) {
            type = (byte)2;
        }
        packet.Write(type);
        packet.Write(text);

        Net.TCP.SendPacket((ushort)eLobbyProtocol.CTL_CHAT_MSG_REQ);
    }

    public void RequestHeartbeat() {
        Packet packet = Net.TCP.GetPacketForSend();
        byte dummy = 0;
        packet.Write(dummy);
        Net.TCP.SendPacket((ushort)eLobbyProtocol.CTL_HEARTBEAT_REQ);
    }

    private void _ChatEnterAct(Packet packet) {
        byte bResult = 0;
        uint chatting_server_packet_seq = 0;
        packet.Read(ref bResult);
        packet.Read(ref chatting_server_packet_seq);
    }

    private void _ChatNextServerAct(Packet packet) {
        uint nextIP = 0;
        ushort nextPort = 0;
        packet.Read(ref nextIP);
        packet.Read(ref nextPort);
    }

    private void _ChatMsgAct(Packet packet) {
        byte chatType = 0;
        string strUserName = string.Empty;
        string chatMessage = string.Empty;
        ushort chatUserRank = 0;
        uint chatUserExp = 0;

        packet.Read(ref chatType);
        packet.Read(ref strUserName);
        packet.Read(ref chatMessage);
        packet.Read(ref chatUserRank);
        packet.Read(ref chatUserExp);

        if (chatType == (byte)eCHATTING_TYPE.TEAM) {
            LobbyUI.instance.OnRecv_Chat_MultiParty(strUserName, chatMessage);
            return;
        }

        if (chatType == (byte)1) {
            chatType = (byte)0;
        } else if (chatType == (byte)2) {
            chatType = (byte)1;
        }
        Core.Presenter.Get<SFManager>().SetChattingMsg(chatType, strUserName, chatMessage, chatUserRank, chatUserExp);
    }

    private void _ChatWhisperAct(Packet packet) {
        string senderName = string.Empty;
        string whisperMessage = string.Empty;
        ushort chatUserRank = 0;
        uint chatUserExp = 0;

        packet.Read(ref senderName);
        packet.Read(ref whisperMessage);
        packet.Read(ref chatUserRank);
        packet.Read(ref chatUserExp);

        if (whisperMessage == "_INGAME_WHISPER_") {
            string msg = Util.GetStringLanguageTable(10030) + "\n" + Util.GetStringLanguageTable(10032);
            Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(senderName + "\n"+msg);
            return;
        }


        byte type = (byte)eCHATTING_CONTENTS.CHAT_WHISPER;
        Core.Presenter.Get<SFManager>().SetChattingMsg(type, senderName, Util.GetStringLanguageTable(8017) + whisperMessage, chatUserRank, chatUserExp);
    }

    private void _ChatWhisperFailAck(Packet packet) {
        byte bResult = 0;
        string userName = string.Empty;
        packet.Read(ref bResult);
        packet.Read(ref userName);

#if UNITY_EDITOR
        if (bResult == (byte)eCHATWHISPER_RESULT.TARGET_ISNOT_HERE) {
            string msg = "[" + userName + "] 님은 채팅서버에 접속되어 있지 않습니다.";
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, msg);
        }
#endif

    }

    private void _ChatWhisperSuccessAck(Packet packet) {
        string strUserName = string.Empty;
        string chatMessage = string.Empty;

        packet.Read(ref strUserName);
        packet.Read(ref chatMessage);

        _isChatWhiperReq = false;
        Core.Presenter.Get<SFManager>().SetChattingMsg((byte)eCHATTING_CONTENTS.CHAT_WHISPER, strUserName, Util.GetStringLanguageTable(8018)+chatMessage, 1, 1);
    }

    void OnUpdateReceiveWhisper() {
        if(_isChatWhiperReq == false) {
            return;
        }

        _ChatWhiperWaitAccumTime += Time.deltaTime;
        if(_ChatWhiperWaitAccumTime > 1) {
            string msg= Util.GetStringLanguageTable(10030) + "\n" + Util.GetStringLanguageTable(10031);
            Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(_whiperTargetUserName + "\n" + msg);

            _ChatWhiperWaitAccumTime = 0;
            _isChatWhiperReq = false;
        }
    }

    #endregion
    #region Announcement
    public void ItemGetAnnouncementReq(string itemCode, byte level, byte getType) {
        //레벨과 뽑기타입 가지고 공지할 아이템 판단하고 서버에 요청 보냄!!
        int item_isn = SFManager.GetFactoryIndexFromItemCode(itemCode);
        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(item_isn);
        if (item == null)
            return;

        bool announce = false;
        #region 무기
        if (item.itemtype == "A") {
            int affecter_level = (int)level;
            if (affecter_level >= 3 && affecter_level < 6) {
                if ((int)EBUY_TYPE.FIX <= item.buy_limit)
                    announce = true;
            } else if (affecter_level >= 6) {
                if ((int)EBUY_TYPE.EPIC <= item.buy_limit)
                    announce = true;
            }
        }
        #endregion
        #region 캐릭터
        int cha_level = (int)level;
        if (cha_level >= 5)
            announce = true;

        #endregion

        if (!announce)
            return;

        Packet packet = Net.TCP.GetPacketForSend();
        packet.Write(itemCode);
        packet.Write(level);
        packet.Write(getType);
        Net.TCP.SendPacket((ushort)eLobbyProtocol.CTL_ITEM_GET_ANNOUNCE_REQ);
    }

    private void _ItemGetAnnouncementAck(Packet packet) {
        string nickname = string.Empty;
        string itemCode = string.Empty;
        byte level = 0;
        byte getType = 0;
        packet.Read(ref nickname);
        packet.Read(ref itemCode);
        packet.Read(ref level);
        packet.Read(ref getType);

        try {
            int item_isn = SFManager.GetFactoryIndexFromItemCode(itemCode);
            dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(item_isn);
            string itemName = item.strRepresentName;
            string levelName = level.ToString() + "성";
            string buyTypeName = string.Empty;
            string getTypeName = string.Empty;

            if (item.itemtype == "A" && item.buy_limit == (int)EBUY_TYPE.EPIC) {
                buyTypeName = " 희귀";
            } else if (item.itemtype == "A" && item.buy_limit >= (int)EBUY_TYPE.FIX) {
                buyTypeName = " 전설";
            } else {
                buyTypeName = string.Empty;
            }

            if (getType == (int)EGET_TYPE.GACHA) {
                getTypeName = "뽑기로 획득";
            } else if (getType == (int)EGET_TYPE.SHOP) {
                getTypeName = "상점에서 구입";
            } else {
                getTypeName = "획득";
            }
            string msg = "[ffff00]" + nickname + "[ffffff] 님이 [9966FF]"+ levelName  + buyTypeName  + " " + itemName + "[ffffff] 를 [ffff00]" + getTypeName + " [ffffff]하였습니다.";
            FindObjectOfType<MiniChatting>().OnItemBroadCast(msg);
        } catch {
        }
    }

    private void _AnnouncementNotice(Packet packet) {
        uint idx = 0;
        Int64 tStart = 0;
        Int64 tEnd = 0;
        string msg= string.Empty;
        byte bDel = 0;

        packet.Read(ref idx);
        packet.Read(ref tStart);
        packet.Read(ref tEnd);
        packet.Read(ref msg);
        packet.Read(ref bDel);

        DateTime dtStart = Util.FromUnixTime(tStart);
        DateTime dtEnd = Util.FromUnixTime(tEnd);

        //종료 시간 체크(지난 공지사항은 삭제요청) !!
        if (0 >= DateTime.Compare(DateTime.Now, dtEnd)) {
            NoticeInfo _info = GetAnnouncementNotice(idx);
            if (_info != null) {//리스트에 정보가 있을경우 갱신
                if(bDel==1) {
                    _noticeList.Remove(_info);
                } else {
                    _info.SetData(idx, dtStart, dtEnd, msg);
                }
            } else if (bDel != 1) {//리스트에 정보가 없을경우 추가
                  _info = new NoticeInfo();
                 _info.SetData(idx, dtStart, dtEnd, msg);
                _noticeList.Add(_info);
            }
        }
    }

    public void OnCheckStartAnnouncementNotice() {
        StartCoroutine("_UpdateAnnouncementNotice");
    }

    IEnumerator _UpdateAnnouncementNotice() {
        while (true) {
            yield return new WaitForSeconds(3.0f); // 공지 보여주는 텀

            for (int i = _noticeList.Count - 1; i >= 0; --i) {
                NoticeInfo _info = _noticeList[i];
                //종료 시간 체크(지난 공지사항은 없애기) !!
                if(0 <= DateTime.Compare(DateTime.Now, _info.endTime)) {
                    _noticeList.Remove(_info);
                }
            }

            for(int i=0; i<_noticeList.Count;++i) { 
                NoticeInfo _info= _noticeList[i];
                if (0 <= DateTime.Compare(DateTime.Now, _info.startTime)) {
                    if (PopChat.instance != null) {
                        PopChat.instance.uiNotice.text = _info.msg;
                    }
                    yield return new WaitForSeconds(3.0f);
                }
            }
        }
    }

    private NoticeInfo GetAnnouncementNotice(uint noticeIndex) {
        for (int i = 0; i < _noticeList.Count; ++i) {
            NoticeInfo _info = _noticeList[i];
            if (_info == null)
                continue;

            if (_info.index == noticeIndex)
                return _info;
        }
        return null;
    }
    #endregion
    #region FriendList
    public void _FriendOnlineInfo_Req(List<stFriendInfo> friend_List) {
        Core.Presenter.Get<SFManager>().ClearOnlineFriendUSN();

        Packet packet = Net.TCP.GetPacketForSend();
        packet.Write((byte)friend_List.Count);
        for (int i = 0; i < friend_List.Count; ++i) {
            packet.Write(friend_List[i].usn);
        }
        Net.TCP.SendPacket((ushort)eLobbyProtocol.CTL_FRIEND_ONLINE_REQ);
    }

    private void _FriendOnline_Ack(Packet packet) {
        byte usn_count = 0;
        packet.Read(ref usn_count);
        for (int i = 0; i < usn_count; ++i) {
            Int64 _usn = 0;
            packet.Read(ref _usn);
            Core.Presenter.Get<SFManager>().AddOnlineFriendUSN(_usn);
        }

        Core.Presenter.Get<SFManager>().CheckFriend(false);
    }

    private void _FriendOffline_Ack(Packet packet) {
        Int64 usn = 0;
        packet.Read(ref usn);

        Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
        int index = user.friendData[FriendTab.AllFriendList].FindIndex((stFriendInfo _friend) => {
            return _friend.usn == usn;
        });

        if (index >= 0) {
            Core.Presenter.Get<SFManager>().DeleteOnlineFriendUSN(usn);
            Core.Presenter.Get<SFManager>().CheckFriend(false);
        }
    }

    public void _FriendAddReq(Int64 friendUSN) {
        Packet packet = Net.TCP.GetPacketForSend();
        packet.Write(friendUSN);
        Net.TCP.SendPacket((UInt16)eLobbyProtocol.CTL_FRIEND_ADD_REQ);
    }

    public void _FriendDelReq(Int64 friendUSN) {
        Packet packet = Net.TCP.GetPacketForSend();
        packet.Write(friendUSN);
        Net.TCP.SendPacket((UInt16)eLobbyProtocol.CTL_FRIEND_DEL_REQ);
        Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;

        int index = user.friendData[FriendTab.Normal].FindIndex((stFriendInfo _friend) => {
            return _friend.usn == friendUSN;
        });

        if (index >= 0) {
            Core.Presenter.Get<SFManager>().DeleteOnlineFriendUSN(friendUSN);
            Core.Presenter.Get<SFManager>().CheckFriend(true);
        }
    }

    public void ReflashOnlineFriend() {
        LobbyScene scene = Core.ScenePresenter as LobbyScene;
        if (scene == null)
            return;

        if (LobbyUI.instance != null) {
            if (LobbyUI.instance.GetCurrentPage() == ELobbyPage.MainFriend ||
                LobbyUI.instance.GetCurrentPage() == ELobbyPage.MainFriendInfo) {

                Main_Friend.Instance.UpdateOnlineFriend();
            }
        }
    }
    #endregion

    #region Lobby System

    public void DropOut() {
        StartCoroutine(Core.Presenter.Get<SFManager>().Request_DropOut((bool bSuccess) => {
            if (bSuccess) {
                Core.Presenter.Get<PluginManager>().Logout();
                string msg = Util.GetStringLanguageTable(10033) + "\n" + Util.GetStringLanguageTable(10005);
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(msg);
            } else {
                string msg = Util.GetStringLanguageTable(10034);
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(msg);
            }
        }
        ));
    }

    public void Logout() {
        Core.Presenter.Get<PluginManager>().Logout();

        string msg = Util.GetStringLanguageTable(10035) + "\n" + Util.GetStringLanguageTable(10005);
        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(msg);
    }

    public void AccountLink(eLoginType t) {
        if (t == Core.Singleton.Get<GameRegistry>().User.LoginType) {
            string msg = Util.GetStringLanguageTable(10037);
            Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(msg);
            return;
        }

        if(t!= eLoginType.TYPE_FACEBOOK)
            t = eLoginType.TYPE_GOOGLE;
        Core.Presenter.Get<PluginManager>().Request_PlatformLogin(t, onCompletePlatformLoginForAccountLink);
    }

    void onCompletePlatformLoginForAccountLink(eLoginType t, bool bSuccess, string message) {
        if (!bSuccess) {
            Debug.LogError(message);
            return;
        }

        StartCoroutine(PostProcAccountLink(t));
    }

    IEnumerator PostProcAccountLink(eLoginType t) {
        string id = string.Empty;
        string aType = string.Empty;
        bool bSuccess = false;

        long nUsn = 0;
        bool isAleadyConnect = false;

        if (t == eLoginType.TYPE_FACEBOOK) {
            id = Core.Presenter.Get<PluginManager>().Info_FacebookAccount.ID;
            aType = Core.Presenter.Get<PluginManager>().GetPlatformCode(t);
        } else {
            t = eLoginType.TYPE_GOOGLE;
            id = Core.Presenter.Get<PluginManager>().Info_GoogleAcccount.ID;
            aType = Core.Presenter.Get<PluginManager>().GetPlatformCode(eLoginType.TYPE_GOOGLE);
        }

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().Account_Link(aType, id, (bool isSuccess, long usn, bool bAleadyConnect) => {
            Debug.LogError("계정 연결 결과 " + isSuccess);
            bSuccess = isSuccess;
            nUsn = usn;
            isAleadyConnect = bAleadyConnect;
        }));

        if (!bSuccess) {
            Core.Presenter.Get<PluginManager>().PlatformLogout(t);

            if (isAleadyConnect) {
                string msg = Util.GetStringLanguageTable(10039) + "\n" + Util.GetStringLanguageTable(10040);
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(msg);
            } else {
                string msg = Util.GetStringLanguageTable(10039) + "\n" + Util.GetStringLanguageTable(10041);
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(msg);
            }
        } else {
            if (nUsn == (long)Core.Singleton.Get<GameRegistry>().User.USN) {
                Core.Presenter.Get<PluginManager>().SetLastLoginType(t);

                Debug.Log("계정 연동 성공");
                string msg = Util.GetStringLanguageTable(10038);
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(msg);

                if (t == eLoginType.TYPE_FACEBOOK) {
                    StartCoroutine(Core.Presenter.Get<SFManager>().GetFaceTokenListToUSN((bool _bSuccess) => {
                    }));
                }
            } else {
                Debug.Log("전달받은 USN: " + nUsn);
                Core.Presenter.Get<PluginManager>().stInfoForAccountLink = new stAccountInfoForAccountLink();
                Core.Presenter.Get<PluginManager>().stInfoForAccountLink.usn = nUsn;
                Core.Presenter.Get<PluginManager>().stInfoForAccountLink.aType = t;

                yield return StartCoroutine(Core.Presenter.Get<SFManager>().GerUserInfoForAccountLink(nUsn, (bool isSuccess, string nick, int level) => {
                    bSuccess = isSuccess;
                    Core.Presenter.Get<PluginManager>().stInfoForAccountLink.nick = nick;
                    Core.Presenter.Get<PluginManager>().stInfoForAccountLink.level = level;
                }));

                if (!bSuccess) {
                    Core.Presenter.Get<PluginManager>().PlatformLogout(t);
                    string msg = Util.GetStringLanguageTable(10042) + "\n" + Util.GetStringLanguageTable(10041);
                    Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(msg);
                } else {
                    System.Text.StringBuilder str = new System.Text.StringBuilder();
                    str.Append(Util.GetStringLanguageTable(10047) + "\n");
                    str.Append(Util.GetStringLanguageTable(10048) + ": " + Core.Presenter.Get<PluginManager>().stInfoForAccountLink.nick + "\n");
                    str.Append(Util.GetStringLanguageTable(10049) + ": " + Core.Presenter.Get<PluginManager>().stInfoForAccountLink.level + "\n");
                    str.Append(Util.GetStringLanguageTable(10050));

                    Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_AccountLoad(str.ToString());
                }
            }
        }
    }

    public void AccountLoadForAccountLink(bool isLoad) {
        if (!isLoad) {
            Core.Presenter.Get<PluginManager>().PlatformLogout(Core.Presenter.Get<PluginManager>().stInfoForAccountLink.aType);
            Debug.Log("불러오기 취소");
            return;
        }

        Core.Presenter.Get<PluginManager>().SetLastLoginType(Core.Presenter.Get<PluginManager>().stInfoForAccountLink.aType);
        Core.Presenter.Get<PluginManager>().PlatformLogout(Core.Singleton.Get<GameRegistry>().User.LoginType);

        string msg = Util.GetStringLanguageTable(10043) + "\n" + Util.GetStringLanguageTable(10005);
        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(msg);
    }
    #endregion

    public void _TempGameUserList() {

        GameRegistry gameRegistry = Core.Singleton.Get<GameRegistry>();
        var lobbyPlayer = gameRegistry.GetLobbyPlayer(UserSlotType.Master);
        Assets.Scripts.User.User user = gameRegistry.User;
        LobbyPlayer mylobbyplayer = gameRegistry.GetLobbyPlayer(user.lSelectedCharacterISN);
        CharacterInven charInven = (mylobbyplayer).CharacterInvenData;



        Registry.MyPlayer = Registry.BattleRoom.CreateDummyPlayerSingle(lobbyPlayer.NetID, lobbyPlayer.NickName, false, 0, 1, (byte)user.Level, 0,0, string.Empty,string.Empty);
        Registry.MyPlayer.CharInven.isn = user.lSelectedCharacterISN;
        Registry.MyPlayer.CharInven.itemcode = charInven.itemcode;

        byte dinicuty = (byte)MultiPvP.instance.PvpBotDeathMatch.diffycult;
        if (MultiPvP.instance.PvpBotDeathMatch.matchtype == PVPBotDeathMatchTab.eMatchType.Team) {
            for (int i = 0; i < 9; ++i) {
                uint netid = (uint)(-1885905106 + i);
                string name = "MYTEAM_BOT" + i.ToString();
                byte teamid = 0;
                if (i >= 4) {
                    name = "ENEMY_BOT" + (i - 4).ToString();
                    teamid = 1;
                }
                byte seatid = (byte)(i + 1);
                uint exp = 0;
                int a_rank = 0;
                int a_level = 0;
                string guild_name = string.Empty;
                string guild_mark = string.Empty;
                
                byte u_level = (byte)Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, (int)exp);
                Registry.BattleRoom.CreateDummyPlayerSingle(netid, name, true, teamid, seatid,u_level, a_rank, a_level, guild_name, guild_mark);
            }
        } else {
            for (int i = 0; i < 9; ++i) {
                uint netid = (uint)(-1885905106 + i);
                string name = "Nicholas" + i.ToString();
                byte teamid = 1;
                byte seatid = (byte)(i + 1);
                int a_rank = 0;
                int a_level = 0;
                string guild_name = string.Empty;
                string guild_mark = string.Empty;
                byte u_level = dinicuty;
              
                Registry.BattleRoom.CreateDummyPlayerSingle(netid, name, true, teamid, seatid,  u_level, a_rank, a_level, guild_name, guild_mark);
            }
        }
    }
    #endregion
}
