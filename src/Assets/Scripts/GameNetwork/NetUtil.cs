/*
 * Builds outgoing server packets and dispatches incoming ones, including player-to-player (P2P)
 * notices that the server relays, for Demolition mode, clan, party, chat and matchmaking.
 * OnSendPacket writes each argument into the TCP send buffer through a reflection-chosen Write
 * overload and then sends it under a protocol id. Incoming packets reach ProcessRecvPacket_Lobby
 * or ProcessRecvPacket_Ingame, which build a handler name from the protocol's enum name and invoke
 * the matching private static OnRecv_ method. P2P notices go out through OnSendP2P_Broadcast and
 * come back through ProcessRecv_P2P_Broadcast, which picks an OnRecvP2P_ method by PTP_ID name.
 * Handlers share state through GameRegistry.PartyInviteInfo and ClanUtil's static clan data, and
 * each handler must read fields in exactly the order its sender wrote them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.InGame;
using Assets.Scripts.InGame.Mode;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using Assets.Scripts.Clan;

namespace Assets.Scripts.GameNetwork
{
    /// <summary>
    /// Packet을 보내고 전달 받는 것을 처리하는 함수들의 유틸리티.
    /// # 함수 네이밍 규칙
    ///     - 공통 : On__
    ///     - 전달 받은 패킷 처리 함수 : OnRecv_
    ///     - 보낼 패킷 처리 함수 : OnSend_
    ///     - P2P 패킷 처리 : OnRecvP2P_, OnSendP2P_
    /// </summary>
    public class NetUtil
    {
        #region Send
        /// <summary>
        /// 패킷 송신
        /// </summary>
        private static bool OnSendPacket(ushort protocol, params object[] args)
        {
            Log(protocol, "[NetUtil.Send] ", " [BEGIN] >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

            // GameNet is fetched from the Core singleton on every send. If it or its TCP
            // connection is missing, nothing is written and the method returns false.
            var setting = Core.Singleton.Get<GameNet>();
            if (setting == null || setting.TCP == null)
            {
                return false;
            }

            // The arguments are written into this buffer in parameter order, so the wire layout of
            // every request in this class is simply the order of the arguments its caller passes.
            var packet = setting.TCP.GetPacketForSend();
            var strLog = string.Empty;

            for (int i = 0; i < args.Length; i++)
            {
                // A null argument has no runtime type, so no Write overload could be chosen for
                // it. The whole send is abandoned instead.
                if (args[i] == null) // null 매개변수는 허용하지 않음
                {
                    return false;
                }

                // The overload is looked up by the argument's runtime type, so callers control
                // field width with casts. For example, (byte)bombId goes through the byte
                // overload, while an uncast int would go through the int overload.
                var methodInfo = packet.GetType().GetMethod("Write", new Type[] { args[i].GetType() });
                // If a type has no Write overload, the send stops here with false and SendPacket
                // is never called.
                if (methodInfo == null)
                {
                    return false;
                }

                methodInfo.Invoke(packet, new object[] { args[i] });
            }

            // The protocol id is supplied only now, after the payload is written. The same
            // buffer-then-send sequence serves lobby, game and chat protocols alike.
            setting.TCP.SendPacket(protocol);

            Log(protocol, "[NetUtil.Send] ", " [END] >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            // Every caller in this class ignores the returned flag, so a failed send has no
            // visible effect here.
            return true;
        }

        /// <summary>
        /// 모든 플레이어들에게 P2P 패킷 송신
        /// </summary>
        private static void OnSendP2P_Broadcast(Player sender, ushort p2pId, params object[] back_args)
        {
            // A missing sender or sender character makes the broadcast a silent no-op. This covers
            // the case where GameRegistry.MyPlayer is not set yet.
            if (sender == null || sender.GameCharacter == null)
            {
                return;
            }

            // An escaped character sends no further P2P notices.
            if (sender.GameCharacter.IsEscaped)
            {
                return;
            }

            // The sender's NetID and the P2P id form a header in front of the payload. The
            // OnRecvP2P_ handlers read only the payload fields, for example DEMMODE_GAME_END reads
            // its single team byte.
            var args = new object[] { 
                sender.NetID, 
                p2pId
            };
            // Concat keeps the header first and the payload after it, in call order. With no
            // payload arguments, only the two header fields are sent.
            var result_args = args.Concat(back_args).ToArray();

            // P2P notices travel as a normal TCP packet under the broadcast protocol, not over a
            // direct peer connection.
            OnSendPacket((ushort)NETPACKET.NETPACKET_SEND_BROADCAST_P2P, result_args);
        }
        #endregion

        #region 패킷별 처리 함수 (Recv)
        /// <summary>
        /// 패킷을 받아 처리 할 수 있도록 ProcessRecvPacket 호출
        /// 리플렉션을 사용하여 함수명 확인 후 호출
        /// </summary>
        /// <param name="packet">패킷</param>
        private static void ProcessRecvPacket(Packet packet)
        {
            // The handler is found purely by name. For example, a protocol whose lobby enum name
            // is NG_PARTY_HOST_NOTICE resolves to OnRecv_NG_PARTY_HOST_NOTICE. Renaming either the
            // enum member or the method breaks dispatch without any error. A number defined in
            // none of the enums becomes digits such as "OnRecv_123", which matches no method.
            string strFunctionName = "OnRecv_" + NetUtil.GetProtocolString(packet.CommandID);

            Type type = typeof(NetUtil);
            // Only non-public static methods are searched, so a handler made public would no
            // longer be found. Each handler must take exactly one Packet parameter.
            MethodInfo methodInfo = type.GetMethod(strFunctionName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy);

            if (methodInfo == null)
            {
                // Protocols with no handler are dropped silently.
                return;
            }

            // An exception thrown inside a handler reaches the caller wrapped in a
            // TargetInvocationException, because the handler is invoked through reflection.
            methodInfo.Invoke(null, new object[] { packet });
        }

        /// <summary>
        /// 패킷 처리
        /// </summary>
        public static void ProcessRecvPacket_Lobby(Packet packet)
        {
            // The lobby and in-game entry points behave identically: each does a null check, then
            // the same name-based dispatch. Any OnRecv_ handler can therefore be reached from
            // either connection.
            if (packet == null)
            {
                return;
            }

            Log(packet.CommandID, "[NetUtil.Recv] ", " [BEGIN] <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
            ProcessRecvPacket(packet);
            Log(packet.CommandID, "[NetUtil.Recv] ", " [END] <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }

        /// <summary>
        /// 패킷 처리
        /// </summary>
        public static void ProcessRecvPacket_Ingame(Packet packet)
        {
            if (packet == null)
            {
                return;
            }

            Log(packet.CommandID, "[NetUtil.Recv] ", " [BEGIN] <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
            ProcessRecvPacket(packet);
            Log(packet.CommandID, "[NetUtil.Recv] ", " [END] <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }

        /// <summary>
        /// P2P 패킷 처리
        /// </summary>
        /// <param name="sender">보낸 사람 정보</param>
        /// <param name="p2pId">P2P ID(PTP_ID)</param>
        public static void ProcessRecv_P2P_Broadcast(Player sender, ushort p2pId, Packet packet)
        {
            // A value that is not a named PTP_ID member turns into its number, so no OnRecvP2P_
            // method matches and the packet is ignored.
            var strFunctionName = "OnRecvP2P_" + ((PTP_ID)p2pId).ToString();

            Type type = typeof(NetUtil);
            // P2P handlers must be non-public static methods taking (Player, Packet), because the
            // invoke below passes exactly those two arguments.
            MethodInfo methodInfo = type.GetMethod(strFunctionName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy);

            if (methodInfo == null)
            {
                return;
            }

            methodInfo.Invoke(null, new object[] { sender, packet });
        }
        #endregion

        /// <summary>
        /// 패킷 처리 시 Output Log를 남기기 위한 함수
        /// </summary>
        private static void Log(ushort protocol, string prefix = "", string suffix = "")
        {
        }
        private static void Log_Args(params object[] args)
        {
        }

        /// <summary>
        /// 프로토콜을 스트링으로 반환
        /// </summary>
        public static string GetProtocolString(ushort protocol)
        {
            // The enums are tried in order: lobby, then game, then chat. A value named in more
            // than one enum takes the lobby name first, then the game name, and that name decides
            // which OnRecv_ handler runs.
            if (IsLobbyServerProtocol(protocol) == true)
            {
                return ((NGUSER_LOBBYSERVER_PROTOCOL)protocol).ToString();
            }
            else if (IsGameServerProtocol(protocol) == true)
            {
                return ((NGUSER_GAMESERVER_PROTOCOL)protocol).ToString();
            }
            else if(IsChatServerProtocol(protocol) == true)
            {
                return ((NGUSER_CHATSERVER_PROTOCOL)protocol).ToString();
            }

            // Unnamed values fall back to their decimal text.
            return protocol.ToString();
        }

        /// <summary>
        /// 프로토콜이 로비 서버에서 사용하는 프로토콜인지 확인
        /// </summary>
        public static bool IsLobbyServerProtocol(ushort protocol)
        {
            // Casting any ushort to the enum always succeeds. Enum.IsDefined is what reports
            // whether a named member has that exact value.
            NGUSER_LOBBYSERVER_PROTOCOL Protocol = (NGUSER_LOBBYSERVER_PROTOCOL)protocol;

            return Enum.IsDefined(typeof(NGUSER_LOBBYSERVER_PROTOCOL), Protocol);
        }

        /// <summary>
        /// 프로토콜이 게임 서버에서 사용하는 프로토콜인지 확인
        /// </summary>
        public static bool IsGameServerProtocol(ushort protocol)
        {
            NGUSER_GAMESERVER_PROTOCOL Protocol = (NGUSER_GAMESERVER_PROTOCOL)protocol;

            return Enum.IsDefined(typeof(NGUSER_GAMESERVER_PROTOCOL), Protocol);
        }

        /// <summary>
        /// 프로토콜이 채팅 서버에서 사용하는 프로토콜인지 확인
        /// </summary>
        public static bool IsChatServerProtocol(ushort protocol)
        {
            NGUSER_CHATSERVER_PROTOCOL Protocol = (NGUSER_CHATSERVER_PROTOCOL)protocol;

            return Enum.IsDefined(typeof(NGUSER_CHATSERVER_PROTOCOL), Protocol);
        }

        #region 이하 패킷 처리를 위한 부분 (P2P)
        #region P2P - Recv
        /// <summary>
        /// 게임시작 알림 수신 (P2P)
        /// </summary>
        private static void OnRecvP2P_DEMMODE_GAME_START(Player sender, Packet packet)
        {
        }

        /// <summary>
        /// 게임종료 알림 수신 (P2P)
        /// </summary>
        private static void OnRecvP2P_DEMMODE_GAME_END(Player sender, Packet packet)
        {
            // Reads the single team byte written by OnSendP2P_DEMMODE_GAME_END, after the
            // broadcast header.
            byte win_team = 0;
            packet.Read(ref win_team);

            // The notice only takes effect while the current game mode is DemolitionMode. In any
            // other mode the payload is read and discarded.
            var demMode = Util.GetGameMode<DemolitionMode>();
            if (demMode != null)
            {
                demMode.OnRecvP2P_GameEnd(win_team);
            }
        }

        /// <summary>
        /// 라운드 초기화 알림 수신 (P2P)
        /// </summary>
        private static void OnRecvP2P_DEMMODE_ROUND_INIT(Player sender, Packet packet)
        {
            // The round-init notice has no payload, so nothing is read before forwarding.
            var demMode = Util.GetGameMode<DemolitionMode>();
            if (demMode != null)
            {
                demMode.OnRecvP2P_RoundInit();
            }
        }

        /// <summary>
        /// 라운드 시작 알림 수신 (P2P)
        /// </summary>
        private static void OnRecvP2P_DEMMODE_ROUND_START(Player sender, Packet packet)
        {
            var demMode = Util.GetGameMode<DemolitionMode>();
            if (demMode != null)
            {
                demMode.OnRecvP2P_RoundStart();
            }
        }

        /// <summary>
        /// 라운드 끝 알림 수신 (P2P)
        /// </summary>
        private static void OnRecvP2P_DEMMODE_ROUND_END(Player sender, Packet packet)
        {
            // The three bytes are read in the order OnSendP2P_DEMMODE_ROUND_END writes them:
            // winning team, round result, bomb id. Both sides must be reordered together.
            byte win_team = 0;
            packet.Read(ref win_team);

            byte roundEndReason = 0;
            packet.Read(ref roundEndReason);

            byte bombId = 0;
            packet.Read(ref bombId);

            var demMode = Util.GetGameMode<DemolitionMode>();
            if (demMode != null)
            {
                demMode.OnRecvP2P_RoundEnd(win_team, roundEndReason, bombId);
            }
        }

        /// <summary>
        /// 폭탄 설치/해체 요청 (P2P)
        /// </summary>
        private static void OnRecvP2P_DEMMODE_BOMB_INTERACTION_REQ(Player sender, Packet packet)
        {
            // Interaction requests are broadcast to everyone by a sender that does no host check.
            // Only the host acts on them, and other peers drop them here before reading.
            if (Util.IsHost() == false)
            {
                return;
            }

            byte bombId = 0;
            packet.Read(ref bombId);

            var demMode = Util.GetGameMode<DemolitionMode>();
            if (demMode != null)
            {
                // The sender is passed along so the host knows which player is planting or
                // defusing.
                demMode.OnRecvP2P_BombInteractionReq(bombId, sender);
            }
        }

        /// <summary>
        /// 폭탄 설치/해체 ACK (P2P)
        /// </summary>
        private static void OnRecvP2P_DEMMODE_BOMB_INTERACTION_ACK(Player sender, Packet packet)
        {
            // Reads the bomb id byte and then the install flag, matching the argument order of
            // OnSendP2P_DEMMODE_BOMB_INTERACTION_ACK.
            byte bombId = 0;
            packet.Read(ref bombId);

            bool bInstall = false;
            packet.Read(ref bInstall);

            var demMode = Util.GetGameMode<DemolitionMode>();
            if (demMode != null)
            {
                demMode.OnRecvP2P_BombInteractionAck(sender, bombId, bInstall);
            }
        }
        #endregion

        #region P2P - Send
        /// <summary>
        /// 게임시작 알림 송신 (P2P)
        /// </summary>
        public static void OnSendP2P_DEMMODE_GAME_START()
        {
            // Round and game flow notices are sent only by the host. On any other client these
            // calls do nothing.
            if (Util.IsHost() == false)
            {
                return;
            }

            // The local player is the sender. If MyPlayer is null, OnSendP2P_Broadcast returns
            // without sending.
            var my = Core.Singleton.Get<GameRegistry>().MyPlayer;

            OnSendP2P_Broadcast(my, (ushort)PTP_ID.DEMMODE_GAME_START);
        }

        /// <summary>
        /// 게임종료 알림 송신 (P2P)
        /// </summary>
        /// <param name="winTeam">승리 팀</param>
        public static void OnSendP2P_DEMMODE_GAME_END(ETeam winTeam)
        {
            if (Util.IsHost() == false)
            {
                return;
            }

            var my = Core.Singleton.Get<GameRegistry>().MyPlayer;

            // The team goes out as one byte, so only the low 8 bits of the ETeam value are kept.
            var args = new object[] 
            { 
                (byte)winTeam 
            };

            OnSendP2P_Broadcast(my, (ushort)PTP_ID.DEMMODE_GAME_END, args);
        }

        /// <summary>
        /// 라운드 초기화 알림 송신 (P2P)
        /// </summary>
        public static void OnSendP2P_DEMMODE_ROUND_INIT()
        {
            if (Util.IsHost() == false)
            {
                return;
            }

            var my = Core.Singleton.Get<GameRegistry>().MyPlayer;

            OnSendP2P_Broadcast(my, (ushort)PTP_ID.DEMMODE_ROUND_INIT);
        }

        /// <summary>
        /// 라운드 시작 알림 송신 (P2P)
        /// </summary>
        public static void OnSendP2P_DEMMODE_ROUND_START()
        {
            if (Util.IsHost() == false)
            {
                return;
            }

            var my = Core.Singleton.Get<GameRegistry>().MyPlayer;

            OnSendP2P_Broadcast(my, (ushort)PTP_ID.DEMMODE_ROUND_START);
        }

        /// <summary>
        /// 라운드 끝 알림 송신 (P2P)
        /// </summary>
        /// <param name="winTeam">승리 팀</param>
        public static void OnSendP2P_DEMMODE_ROUND_END(ETeam winTeam, DemolitionMode.eRoundResult result, int bombId)
        {
            if (Util.IsHost() == false)
            {
                return;
            }

            var my = Core.Singleton.Get<GameRegistry>().MyPlayer;

            // All three values are narrowed to bytes. For example, a bombId of 300 is sent as 44
            // (300 - 256), since the casts are unchecked.
            var args = new object[] 
            { 
                (byte)winTeam,
                (byte)result,
                (byte)bombId,
            };

            OnSendP2P_Broadcast(my, (ushort)PTP_ID.DEMMODE_ROUND_END, args);
        }

        /// <summary>
        /// 폭탄 설치/해체 요청 송신 (P2P)
        /// </summary>
        public static void OnSendP2P_DEMMODE_BOMB_INTERACTION_REQ(int bombId)
        {
            // There is no host check here, so any player can ask to plant or defuse. The host
            // answers through the ACK path.
            var my = Core.Singleton.Get<GameRegistry>().MyPlayer;

            var args = new object[] 
            { 
                (byte)bombId 
            };

            OnSendP2P_Broadcast(my, (ushort)PTP_ID.DEMMODE_BOMB_INTERACTION_REQ, args);
        }

        /// <summary>
        /// 폭탄 설치/해체 ACK 전송 (P2P)
        /// </summary>
        public static void OnSendP2P_DEMMODE_BOMB_INTERACTION_ACK(int bombId, bool bInstall)
        {
            if (Util.IsHost() == false)
            {
                return;
            }

            var my = Core.Singleton.Get<GameRegistry>().MyPlayer;

            // The bool reaches the wire through the Write overload for bool, chosen by reflection
            // in OnSendPacket.
            var args = new object[] 
            { 
                (byte)bombId, 
                bInstall 
            };

            OnSendP2P_Broadcast(my, (ushort)PTP_ID.DEMMODE_BOMB_INTERACTION_ACK, args);
        }
        #endregion
        #endregion

        #region 패킷별 처리 - [RECV] - 이하 패킷 처리를 위한 부분

        #region 클랜 변경 알림 (NG_CLAN_UPDATE_NOTICE)
        /// <summary>
        /// Every clan notice starts with the same six fields, read in the order
        /// OnSend_NG_CLAN_UPDATE_REQ writes them: target usn, nickname, type byte, clan id, clan
        /// name, clan mark string. Per-type handlers receive the packet and may read further
        /// fields, as Join does.
        /// </summary>
        private static void OnRecv_NG_CLAN_UPDATE_NOTICE(Packet packet)
        {
            long target_usn = 0;
            packet.Read(ref target_usn);

            string target_nickname = string.Empty;
            packet.Read(ref target_nickname);

            byte type = 0;
            packet.Read(ref type);

            uint clid = 0;
            packet.Read(ref clid);

            string clanName = string.Empty;
            packet.Read(ref clanName);

            string clanMark = string.Empty;
            packet.Read(ref clanMark);

            Log_Args(target_usn, target_nickname, type, clid, clanName, clanMark);
            // Update types with no case here, such as CUT_UNKNOWN, are read and ignored.
            switch ((CLAN_UPDATE_TYPE)type)
            {
                case CLAN_UPDATE_TYPE.CUT_JOIN: OnRecv_NG_CLAN_UPDATE_NOTICE_Join(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_LEAVE: OnRecv_NG_CLAN_UPDATE_NOTICE_Leave(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_MASTER_CHANGED: OnRecv_NG_CLAN_UPDATE_NOTICE_MasterChanged(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_ADMIN1_CHANGED: OnRecv_NG_CLAN_UPDATE_NOTICE_Admin1Changed(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_ADMIN2_CHANGED: OnRecv_NG_CLAN_UPDATE_NOTICE_Admin2Changed(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_ADMIN3_CHANGED: OnRecv_NG_CLAN_UPDATE_NOTICE_Admin3Changed(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_KICK: OnRecv_NG_CLAN_UPDATE_NOTICE_Kick(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_LOGIN: OnRecv_NG_CLAN_UPDATE_NOTICE_Login(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_LOGOUT: OnRecv_NG_CLAN_UPDATE_NOTICE_Logout(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_TIER_UPGRADE: OnRecv_NG_CLAN_UPDATE_NOTICE_TierUpgrade(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_CREATE: OnRecv_NG_CLAN_UPDATE_NOTICE_Create(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
                case CLAN_UPDATE_TYPE.CUT_CLANMARK_CHANGED: OnRecv_NG_CLAN_UPDATE_NOTICE_ClanMarkChanged(target_usn, target_nickname, type, clid, clanName, clanMark, packet); break;
            }
        }

        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Join(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            // Reads the trailing join-type byte, which is the last argument of
            // OnSend_NG_CLAN_UPDATE_REQ.
            byte clanJoinType = 0;
            packet.Read(ref clanJoinType);
            var myInfo = Core.Singleton.Get<GameRegistry>().User;
            // When the joiner is this user, the clan chat is cleared and a popup shows the colored
            // clan name. The main clan panel is refreshed only for join type value 2, and only
            // when that panel is active.
            if (target_usn == myInfo.USN)
            {
                ClanUtil.ClearChattingMessage();

                var strClanName = UIUtil.BBColor(clanName, "e3a51a");
                var strLanguage = Util.GetIntLanguageTable(LanguageTable_string.사용자_클랜에_가입되었습니다, strClanName);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strLanguage);

                var mainClan = MainClan.instance;
                if (clanJoinType == 2 && mainClan != null && mainClan.gameObject.activeSelf)
                {
                    mainClan.OnJoinClan(false);
                }
            }
            else
            {
                // The ContainsKey check is needed because Dictionary.Add throws on a key that is
                // already present, for example a member who is already marked online.
                if (!ClanUtil.myMemberOnlineList.ContainsKey(target_usn))
                {
                    ClanUtil.myMemberOnlineList.Add(target_usn, true);
                }

                // For another member's join, the local member count goes up and the main clan
                // panel is refreshed if it exists.
                ClanUtil.myClan.IncreaseMemberCount();
                if (MainClan.instance != null)
                    MainClan.instance.RefreshUI_Simple();
            }
            // The join system message is posted in both branches, for this user and for others.
            ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_JOIN, target_nickname);
        }

        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Leave(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            var myInfo = Core.Singleton.Get<GameRegistry>().User;
            // This handler does not compare clid with the user's clan. When this user leaves, only
            // the clan chat is cleared and no message is posted.
            if (target_usn == myInfo.USN)
            {
                ClanUtil.ClearChattingMessage();
            }
            else
            {
                ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_LEAVE, target_nickname);
                ClanUtil.myClan.DecreaseMemberCount();
                // Dictionary.Remove on a usn that is not present returns false without throwing,
                // so a member who was not marked online is handled the same way.
                ClanUtil.myMemberOnlineList.Remove(target_usn);
                if (MainClan.instance != null)
                    MainClan.instance.RefreshUI_Simple();

                if (PopClan_MemberInfo.instance != null)
                    PopClan_MemberInfo.instance.RemoveMemberInfo(target_usn);

            }

        }

        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_MasterChanged(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            // Notices for a clan other than the user's are ignored.
            if (!ClanUtil.IsMyClan(clid))
                return;

            ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_MASTER_CHANGED, target_nickname);
            ClanUtil.myClan.SetMaster(target_nickname);
        }
        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Admin1Changed(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            if (!ClanUtil.IsMyClan(clid))
                return;

            ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_ADMIN1_CHANGED, target_nickname);
            // ClearAdmin runs with this nickname before the slot is written, so the admin1Name
            // assignment below is the last write to that slot.
            ClanUtil.myClan.ClearAdmin(target_nickname);

            ClanUtil.myClan.admin1Name = target_nickname;
        }
        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Admin2Changed(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            if (!ClanUtil.IsMyClan(clid))
                return;

            ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_ADMIN2_CHANGED, target_nickname);
            // Uses the same order as slot 1: ClearAdmin on the nickname first, then the assignment
            // to admin2Name.
            ClanUtil.myClan.ClearAdmin(target_nickname);

            ClanUtil.myClan.admin2Name = target_nickname;
        }

        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Admin3Changed(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            if (!ClanUtil.IsMyClan(clid))
                return;

            // Uses the same order for the third admin slot.
            ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_ADMIN3_CHANGED, target_nickname);
            ClanUtil.myClan.ClearAdmin(target_nickname);

            ClanUtil.myClan.admin3Name = target_nickname;
        }

        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Kick(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            var myInfo = Core.Singleton.Get<GameRegistry>().User;
            // Like Leave, this handler does not check clid. A kicked user gets a cleared chat, a
            // closed main clan panel if it was open, and a popup naming the clan.
            if (target_usn == myInfo.USN)
            {
                ClanUtil.ClearChattingMessage();

                if (MainClan.instance != null && MainClan.instance.gameObject.activeSelf)
                    MainClan.instance.OnClick_Close();

                var strClanName = UIUtil.BBColor(clanName, "e3a51a");
                var strLanguage = Util.GetIntLanguageTable(LanguageTable_string.사용자_클랜에서_추방되었습니다, strClanName);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strLanguage);
            }
            else
            {
                ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_KICK, target_nickname);
                // For another member, any admin slot handling runs before the member count drops
                // and the member leaves the online list.
                ClanUtil.myClan.ClearAdmin(target_nickname);

                ClanUtil.myClan.DecreaseMemberCount();

                ClanUtil.myMemberOnlineList.Remove(target_usn);

                if (MainClan.instance != null)
                    MainClan.instance.RefreshUI_Simple();

                if (PopClan_MemberInfo.instance != null)
                    PopClan_MemberInfo.instance.RemoveMemberInfo(target_usn);
            }
        }

        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Login(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            // Login and logout notices from other clans are ignored.
            if (!ClanUtil.IsMyClan(clid))
                return;

            var myInfo = Core.Singleton.Get<GameRegistry>().User;
            if (target_usn == myInfo.USN)
            {
                // NOTE : 클라이언트 따로 출력 없음
            }
            else
            {
                var strLog = Util.GetIntLanguageTable(LanguageTable_string.클랜_멤버_상태_온라인알림, target_nickname);
                // The online text is formatted here and passed with CUT_UNKNOWN. Join and Leave
                // instead pass their own type and a bare nickname.
                ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_UNKNOWN, strLog);

                // Marks the member online. The existence check avoids the exception Add would
                // raise on a repeated login notice.
                if (!ClanUtil.myMemberOnlineList.ContainsKey(target_usn))
                {
                    ClanUtil.myMemberOnlineList.Add(target_usn, true);
                }
            }
        }
        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Logout(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            if (!ClanUtil.IsMyClan(clid))
                return;

            var myInfo = Core.Singleton.Get<GameRegistry>().User;
            if (target_usn == myInfo.USN)
            {
                // NOTE : 클라이언트 따로 출력 없음
            }
            else
            {
                var strLog = Util.GetIntLanguageTable(LanguageTable_string.클랜_멤버_상태_오프라인알림, target_nickname);
                ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_UNKNOWN, strLog);

                // Removing a member who is not listed is a harmless no-op.
                ClanUtil.myMemberOnlineList.Remove(target_usn);
            }
        }
        
        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_TierUpgrade(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            // A tier upgrade for the user's own clan only passes the clan check. Nothing further
            // happens on the client.
            if (!ClanUtil.IsMyClan(clid))
                return;

            // NOTE : 클라이언트 따로 출력 없음
        }

        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_Create(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            // There is no clan or user check here. Any creation notice clears the clan chat and
            // posts the creation text followed by the formatted clan name.
            ClanUtil.ClearChattingMessage();

            var str1 = Util.GetStringLanguageTable(LanguageTable_string.사용자_클랜이_생성되었습니다);
            var str2 = Util.GetIntLanguageTable(LanguageTable_string.CLANNAME, clanName);
            var strLog = str1 + str2;
            ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_UNKNOWN, strLog);
        }

        private static void OnRecv_NG_CLAN_UPDATE_NOTICE_ClanMarkChanged(long target_usn, string target_nickname, byte type, uint clid, string clanName, string clanMark, Packet packet)
        {
            if (!ClanUtil.IsMyClan(clid))
                return;

            // The mark string is parsed back into the stored mark info. ConvertToString is its
            // counterpart when OnSend_NG_CLAN_UPDATE_REQ sends the mark.
            ClanUtil.myClan.clanMarkInfo.ConvertToValue(clanMark);

            var strLog = Util.GetStringLanguageTable(LanguageTable_string.사용자_클랜_마크가_변경_되었습니다);
            ClanUtil.SystemMessage(CLAN_UPDATE_TYPE.CUT_UNKNOWN, strLog);

            if (MainClan.instance != null)
                MainClan.instance.RefreshUI_Simple();
        }

        /// <summary>
        /// 온라인 리스트 (NG_CLAN_ONLINE_LIST_ACK)
        /// </summary>
        private static void OnRecv_NG_CLAN_ONLINE_LIST_ACK(Packet packet)
        {
            uint clid = 0;
            packet.Read(ref clid);

            // The list is used only if the clan id is valid and matches the user's clan. Otherwise
            // the rest of the packet is left unread.
            if (!ClanUtil.IsValid(clid) ||
                !ClanUtil.IsMyClan(clid))
            {
                return;
            }

            var myInfo = Core.Singleton.Get<GameRegistry>().User;
            // The online list is rebuilt from scratch. Members missing from this packet end up
            // offline.
            ClanUtil.myMemberOnlineList.Clear();

            byte count = 0;
            // The member count is a single byte, so one packet lists at most 255 usns.
            packet.Read(ref count);
            for (int i = 0; i < count; i++)
            {
                long usn = 0;
                packet.Read(ref usn);

                // The user's own usn is skipped. For example, with count 3 and usns A, self, B,
                // the list ends up holding A and B.
                if (usn == myInfo.USN)
                    continue;

                if (!ClanUtil.myMemberOnlineList.ContainsKey(usn))
                {
                    ClanUtil.myMemberOnlineList.Add(usn, true);
                }
            }
        }

        /// <summary>
        /// 클랜 변경 요청 송신 (NG_CLAN_UPDATE_REQ)
        /// </summary>
        public static void OnSend_NG_CLAN_UPDATE_REQ(long target_usn, string target_nickname, CLAN_UPDATE_TYPE type, byte clanJoinType = 0)
        {
            // Nothing is sent without a clan. The clan id, name and mark always come from the
            // user's own clan, whoever the target is.
            if (!ClanUtil.HasClan())
            {
                return;
            }

            OnSendPacket((ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_CLAN_UPDATE_REQ,
                target_usn,
                target_nickname,
                (byte)type,
                ClanUtil.myClan.clid,
                ClanUtil.myClan.clanName,
                ClanUtil.myClan.clanMarkInfo.ConvertToString(),
                clanJoinType);
        }
        #endregion


        #region 파티 초대, 수락, 아웃 관련 (NG_PARTY_INVITE_ACK)
        /// <summary>
        /// 초대 요청 수신
        /// </summary>
        private static void OnRecv_NG_PARTY_INVITE_ACK(Packet packet)
        {
            // The inviter receives this answer about an invite it sent. The fields are read as
            // result byte, invitee usn, invitee nickname, then party id.
            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;

            byte InviteResult = 0;
            packet.Read(ref InviteResult);

            long to_usn = 0;
            packet.Read(ref to_usn);

            string to_nickname = string.Empty;
            packet.Read(ref to_nickname);

            UInt32 PartyID = 0;
            packet.Read(ref PartyID);

            Log_Args(InviteResult, to_usn, to_nickname, PartyID);

            PartyInviteInfo.PartyID = PartyID;
            // Clearing to_usn ends the pending-invite marker that OnSend_NG_PARTY_INVITE_REQ set.
            // OnRecv_NG_PARTY_ENTER_SUCCESS_ACK changes lobby pages only while to_usn is 0.
            PartyInviteInfo.to_usn = 0;


            var strNickname = UIUtil.BBColor(to_nickname, "e3a51a");
            var strLanguage = string.Empty;
            // Accept and refuse each get their own text. Every other code counts as a failure: it
            // gets a generic failure text, plus a reason only for the four codes checked below.
            if (InviteResult == (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_YES)
            {
                strLanguage = Util.GetIntLanguageTable(LanguageTable_string.파티_초대_수락, strNickname);
            }
            else if (InviteResult == (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_NO)
            {
                strLanguage = Util.GetIntLanguageTable(LanguageTable_string.파티_초대_거부, strNickname);
            }
            else
            {
                strLanguage = Util.GetIntLanguageTable(LanguageTable_string.파티_초대_실패_n, strNickname);

                var strReasonLangugageTable = string.Empty;
                if (InviteResult == (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_NOT_EXIST_USER)
                {
                    strReasonLangugageTable = Util.GetStringLanguageTable(LanguageTable_string.파티_초대_실패_존재하지않는사용자);
                }
                else if (InviteResult == (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_NOT_CONNECT_USER)
                {
                    strReasonLangugageTable = Util.GetStringLanguageTable(LanguageTable_string.파티_초대_실패_접속중인사용자아님);
                }
                else if (InviteResult == (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_BUSY)
                {
                    strReasonLangugageTable = Util.GetStringLanguageTable(LanguageTable_string.파티_초대_실패_바쁜상태);
                }
                else if (InviteResult == (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_FULL)
                {
                    strReasonLangugageTable = Util.GetStringLanguageTable(LanguageTable_string.파티_초대_실패_파티인원수3인이상);
                }

                // A failure code without a mapped reason leaves the reason text empty, so only the
                // generic text is shown.
                if (string.IsNullOrEmpty(strReasonLangugageTable) == false)
                {
                    // The reason goes on a new line inside sup markup. For example, a busy invitee
                    // gives the generic failure line followed by the busy reason.
                    strLanguage += "\n[sup](" + strReasonLangugageTable + ")[/sup]";
                }
            }

            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Invite_Obtain, strLanguage);


            // If the invite was not accepted, that friend's entry in the invite list is refreshed.
            if (InviteResult != (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_YES)
            {
                LobbyUI.instance.RefreshUI_MultiParty_FriendList(to_usn);
            }
        }

        /// <summary>
        /// 파티 입장
        /// 파티 초대 받았을 때 뜨는 팝업창에서 선택
        /// </summary>
        private static void OnRecv_NG_PARTY_RESPONSE_ACK(Packet packet)
        {
            // The invitee receives this invitation. The fields are read as party id, inviter usn,
            // inviter nickname, game mode, max users, game level, then mode info index.
            UInt32 partyId = 0;
            packet.Read(ref partyId);

            long from_usn = 0;
            packet.Read(ref from_usn);

            string from_nickname = string.Empty;
            packet.Read(ref from_nickname);
            
            byte gameModeIndex = 0;
            packet.Read(ref gameModeIndex);

            byte maxUserCount = 0;
            packet.Read(ref maxUserCount);

            byte gameLevel = 0;
            packet.Read(ref gameLevel);

            ushort modeInfoIndex = 0;
            packet.Read(ref modeInfoIndex);


            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;

            Log_Args(partyId, from_usn, from_nickname, gameModeIndex, maxUserCount, gameLevel, modeInfoIndex);


            // resultCode starts as SUCCESS, and each later check runs only while it is still
            // SUCCESS, so the first failing check decides the answer.
            CEP_RESULT resultCode = CEP_RESULT.SUCCESS;

            //---------------------
            // 출석 보상팝업 도중에는 수락 불가
            if (resultCode == CEP_RESULT.SUCCESS)
            {
                // If any of the three popups is showing, the invite is refused as busy.
                bool bAttendanceShow = GlobalUI.instance.IsShow(EPopUpMenu.POP_Attendance);
                if (bAttendanceShow == false)
                {
                    bAttendanceShow = GlobalUI.instance.IsShow(EPopUpMenu.POP_AttendanceContinue);
                }

                if (bAttendanceShow == false)
                {
                    bAttendanceShow = GlobalUI.instance.IsShow(EPopUpMenu.POP_Package);
                }
                
                if (bAttendanceShow == true)
                    resultCode = CEP_RESULT.FAILED_Busy;
            }
            
            //---------------------
            // 로비가 초기화 되지 않았으면 파티 수락 불가
            SFManager sfManager = Core.Presenter.Get<SFManager>();
            // The current page is read before the lobby checks below, which compare it to None.
            ELobbyPage currentPage = sfManager.GetCurrentPage();

            if (resultCode == CEP_RESULT.SUCCESS)
            {
                // An uninitialized lobby or a None page gives a plain FAILED result.
                if (LobbyUI.instance.isInitLobby == false)
                    resultCode = CEP_RESULT.FAILED;
                if (currentPage == ELobbyPage.None)
                    resultCode = CEP_RESULT.FAILED;
            }

            //---------------------
            // 이미 파티 중이거나 매치메이킹 중이면 수락 불가
            if (resultCode == CEP_RESULT.SUCCESS)
            {
                // A client already in a party, or one with the matchmaking popup shown, answers as
                // ready to play.
                if (Util.IsInParty_onClient() == true || (PopMatchMaking.instance != null && PopMatchMaking.instance.IsShow()))
                    resultCode = CEP_RESULT.FAILED_ReadyToPlay;
            }

            //---------------------
            // FAIL RESPONSE
            if (resultCode != CEP_RESULT.SUCCESS)
            {
                // FAILED, and any code not listed below, maps to the generic FAILED_NOT response.
                byte answer = (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_NOT;
                if (resultCode == CEP_RESULT.FAILED_Not_Rank)
                    answer = (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_NOT_RANK;
                else if (resultCode == CEP_RESULT.FAILED_ReadyToPlay)
                    answer = (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_READY_TO_PLAY;
                else if (resultCode == CEP_RESULT.FAILED_Busy)
                    answer = (byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_FAILED_BUSY;

                // OnSend_NG_PARTY_RESPONSE_REQ takes the party id and inviter from
                // PartyInviteInfo, so the new invite's values are put there only for the send.
                // bInParty is read first so that an existing party's values can be restored
                // afterwards. Without a party, the record is reset with Init instead.
                bool bInParty = Util.IsInParty_onClient();
                var prevPartyID = PartyInviteInfo.PartyID;
                var prevFromUsn = PartyInviteInfo.from_usn;
                var prevFromNickname = PartyInviteInfo.from_nickname;
                PartyInviteInfo.PartyID = partyId;
                PartyInviteInfo.from_usn = from_usn;
                PartyInviteInfo.from_nickname = from_nickname;
                OnSend_NG_PARTY_RESPONSE_REQ( answer );
                if (bInParty == true)
                {
                    PartyInviteInfo.PartyID = prevPartyID;
                    PartyInviteInfo.from_usn = prevFromUsn;
                    PartyInviteInfo.from_nickname = prevFromNickname;
                }
                else
                {
                    PartyInviteInfo.Init();
                }
                return;
            }

            // On success, the record is reset and then filled with this invite, and the confirm
            // popup is shown. A later OnSend_NG_PARTY_RESPONSE_REQ reads the party id and inviter
            // from these stored fields.
            PartyInviteInfo.Init();

            PartyInviteInfo.PartyID = partyId;
            PartyInviteInfo.from_usn = from_usn;
            PartyInviteInfo.from_nickname = from_nickname;
            PartyInviteInfo.gameModeIndex = gameModeIndex;
            PartyInviteInfo.maxUserCount = maxUserCount;
            PartyInviteInfo.GameLevel = gameLevel;
            PartyInviteInfo.modeInfoIndex = modeInfoIndex;

            // SUCCESS RESPONSE 확인창
            var strNickname = UIUtil.BBColor(from_nickname, "e3a51a");
            var strLanguage = Util.GetIntLanguageTable(LanguageTable_string.파티_초대_비밀번호입력_n, strNickname);

            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Invite_Check, strLanguage);
        }

        /// <summary>
        /// 파티 입장 성공
        /// </summary>
        private static void OnRecv_NG_PARTY_ENTER_SUCCESS_ACK(Packet packet)
        {
            // Sent when the user has entered a party. The fields are read in order: party id, room
            // master usn and nickname, mode, max users, level, then mode info index.
            var Registry = Core.Singleton.Get<GameRegistry>();
            var PartyInviteInfo = Registry.PartyInviteInfo;

            //---------------------
            // PARTY INFO
            uint partyId = 0;
            packet.Read(ref partyId);
            long roomMasterUSN = 0;
            packet.Read(ref roomMasterUSN);
            string roomMasterNickname = string.Empty;
            packet.Read(ref roomMasterNickname);

            byte gameMode = 0;
            packet.Read(ref gameMode);

            byte maxUserCount = 0;
            packet.Read(ref maxUserCount);

            byte gameLevel = 0;
            packet.Read(ref gameLevel);

            ushort modeInfoIndex = 0;
            packet.Read(ref modeInfoIndex);

            Log_Args(partyId, roomMasterUSN, roomMasterNickname, gameMode, maxUserCount, gameLevel, modeInfoIndex);

            // Marks the user as in a party on the server side. Util.IsInParty_onServer gates the
            // leave, ready, start, equip, again and chat requests.
            PartyInviteInfo.bInParty_onServer = true;
            PartyInviteInfo.PartyID = (UInt32)partyId;
            PartyInviteInfo.RoomMasterUSN = roomMasterUSN;
            PartyInviteInfo.gameModeIndex = gameMode;
            PartyInviteInfo.maxUserCount = maxUserCount;
            PartyInviteInfo.GameLevel = gameLevel;
            PartyInviteInfo.modeInfoIndex = modeInfoIndex;

            //---------------------
            // 파티 초대를 수락해서 입장 성공하는 경우
            if (PartyInviteInfo.to_usn == 0)
            {
                // to_usn is 0 after an invite is accepted, so this branch runs for the joiner. Bot
                // deathmatch takes the game mode from gameModeIndex, and every other mode takes it
                // from modeInfoIndex.
                if(Util.IsBotDeathMatch())
                {
                    Registry.SetGameMode((jalvoLiaMode)PartyInviteInfo.gameModeIndex);
                }                
                else
                {
                    Registry.SetGameMode((jalvoLiaMode)PartyInviteInfo.modeInfoIndex);
                }

                // Without a MultiPvP page, the lobby first moves to the main lobby. The party page
                // is then queued with the main lobby as its previous page.
                if (MultiPvP.instance == null)
                {
                    LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainLobby, 0);
                }
                
                LobbyUI.instance.ChangeQueuePageLockPrev(ELobbyPage.MultiPVP_Party, ELobbyPage.MainLobby, 0);
            }
        }

        /// <summary>
        /// 파티 입장 실패
        /// </summary>
        private static void OnRecv_NG_PARTY_RESPONSE_FAIL_ACK(Packet packet)
        {
            byte ResultCode = 0;
            packet.Read(ref ResultCode);

            long accept_usn = 0;
            packet.Read(ref accept_usn);

            Log_Args(ResultCode, accept_usn);

            // Any nonzero result shows the same party-not-found message. accept_usn is read but
            // only logged.
            if (ResultCode != 0)
            {
                ///< 파티 초대에 실패 하였습니다.
                var strLanguage = Util.GetStringLanguageTable(LanguageTable_string.파티_초대_실패_존재하지않는파티);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Invite_Obtain, strLanguage);
            }
        }

        /// <summary>
        /// 파티 참여 유저 리스트 정보 (파티 고정 변경 시점에 방 회원들에게 보내줌)
        /// </summary>
        private static void OnRecv_NG_PARTY_MEMBER_LIST_NOTICE(Packet packet)
        {
            // The server sends the whole member list, so it replaces the local list rather than
            // merging into it.
            var Registry = Core.Singleton.Get<GameRegistry>();
            var PartyInviteInfo = Registry.PartyInviteInfo;

            UInt32 partyId = 0;
            packet.Read(ref partyId);

            long room_master_usn = 0;
            packet.Read(ref room_master_usn);

            byte memberCount = 0;
            packet.Read(ref memberCount);

            Log_Args(partyId, room_master_usn, memberCount);


            PartyInviteInfo.PartyID = partyId;
            PartyInviteInfo.RoomMasterUSN = room_master_usn;
            PartyInviteInfo.partyMemberList.Clear();

            var friendInviteTab = LobbyUI.instance.GetMultiPartyPage().FriendInviteTab;
            // GetComponentsInChildren without includeInactive returns only active friend items, so
            // hidden entries are not marked.
            FriendItem_Invite[] FriendList = friendInviteTab.objFriendGrid.GetComponentsInChildren<FriendItem_Invite>();
            var FriendList_ = new List<FriendItem_Invite>(FriendList);

            // Each member is read in a fixed order: usn, nickname, character, exp, elo point, elo
            // ranking, gun code, gun level, ready flag, VIP level, clan name, clan mark, then OS.
            for (int i = 0; i < memberCount; i++)
            {
                var info = new PartyMemberInfo();
                packet.Read(ref info.usn);
                packet.Read(ref info.nickname);

                packet.Read(ref info.charItemCode);
                packet.Read(ref info.exp);
                // The level is not sent. It is derived from the exp just read, passed to SFManager
                // as an int.
                info.level = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, (int)info.exp);

                packet.Read(ref info.elo_point);

                packet.Read(ref info.elo_ranking);

                packet.Read(ref info.gunItemCode);
                packet.Read(ref info.gunLevel);

                packet.Read(ref info.isReady);

                packet.Read(ref info.vip_Level);

                packet.Read(ref info.clanName);
                packet.Read(ref info.clanMark);
                packet.Read(ref info.os);
                
                PartyInviteInfo.partyMemberList.Add(info);


                // 친구 초대 리스트 갱신
                var FriendItem_ = FriendList_.Find((a) => {
                    // Friend entries are matched to members by displayed nickname text. A friend
                    // who is now a member is shown as invited, no longer as inviting.
                    return a.uiFriendInfo.nickname.text == info.nickname;
                });

                if (FriendItem_ != null)
                {
                    FriendItem_.uiFriendInfo.isInvited.SetActive(true);
                    FriendItem_.uiFriendInfo.isInviting.SetActive(false);
                }
            }

            // The party list UI is refreshed once, after all members are read.
            LobbyUI.instance.RefreshUI_MultiParty_PartyList();
        }

        /// <summary>
        /// 파티 나가기
        /// </summary>
        private static void OnRecv_NG_PARTY_LEAVE_NOTICE(Packet packet)
        {
            long leaveUSN = 0;
            packet.Read(ref leaveUSN);

            Log_Args(leaveUSN);

            //---------------------
            // 나 자신의 파티 나가기
            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            // If the leaver is this user, all local party data is reset and all voice is switched
            // off.
            if (Core.Singleton.Get<GameRegistry>().User.USN == leaveUSN)
            {
                PartyInviteInfo.Init();

                if (LobbyUI.instance != null)
                {
                    LobbyUI.instance.ALLVoiecOff();
                }
            }
            //---------------------
            // 다른 파티원 파티 나가기
            else
            {
                // For another member, voice is muted and the member removed only if listed. The
                // lists refresh and the voice room is left even when the usn is unknown.
                PartyMemberInfo partyMember = PartyInviteInfo.GetPartyMember(leaveUSN);
                if (partyMember != null)
                {
                    LobbyUI.instance.MemberVoiceOff(leaveUSN);
                    PartyInviteInfo.partyMemberList.Remove(partyMember);
                }

                LobbyUI.instance.RefreshUI_MultiParty_FriendList(leaveUSN);
                LobbyUI.instance.RefreshUI_MultiParty_PartyList();
                UILobbyVoiceEnterButton.Instance.LeaveRoom();
            }
        }

        /// <summary>
        /// 파티 레디 / 언레디 체크 (파티방에 알려줌 NG_PARTY_READY_BATTLE_NOTICE)
        /// </summary>
        private static void OnRecv_NG_PARTY_READY_BATTLE_NOTICE(Packet packet)
        {
            long ready_usn = 0;
            packet.Read(ref ready_usn);

            byte ready = 0;
            packet.Read(ref ready);

            Log_Args(ready_usn, ready);

            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            PartyMemberInfo partyMember = PartyInviteInfo.GetPartyMember(ready_usn);
            if (partyMember != null)
            {
                // The ready byte is stored as received. For an unknown usn the value is dropped,
                // but the list is still refreshed.
                partyMember.isReady = ready;
            }

            LobbyUI.instance.RefreshUI_MultiParty_PartyList();
        }

        /// <summary>
        /// 파티 게임 시작 요청
        /// </summary>
        private static void OnRecv_NG_PARTY_START_BATTLE_ACK(Packet packet)
        {
            byte result = 0;
            packet.Read(ref result);

            Log_Args(result);


            var strLanguage = string.Empty;
            // For the not-ready result, the nicknames of unready members are joined with commas
            // inside a color tag. For example, with members A (ready), B and C, the text is the
            // tag, "B, C", then "[-]".
            if (result == (byte)NGUSER_PARTY_START_BATTLE_RESULT.NGUSER_PARTY_START_BATTLE_NOT_READY)
            {
                //---------------------
                // 파티원이 모두 준비되지 않으면 레디되지 않은 유저 닉네임 출력
                var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;

                var strNicknames = "[e3a51a]";
                int nWrittenCount = 0;
                for (int i = 0; i < PartyInviteInfo.partyMemberList.Count; i++)
                {
                    if (PartyInviteInfo.partyMemberList[i].IsReady() == false)
                    {
                        // The comma goes before every name except the first, tracked by
                        // nWrittenCount.
                        if (nWrittenCount > 0)
                        {
                            strNicknames += ", ";
                        }

                        strNicknames += PartyInviteInfo.partyMemberList[i].nickname;

                        nWrittenCount++;
                    }
                }
                strNicknames += "[-]";

                strLanguage = Util.GetIntLanguageTable(LanguageTable_string.파티원_닉네임_미준비, strNicknames);
            }
            else
            {
                ///< 파티원 중 하나가 게임진행할수 없는 상태입니다.
                strLanguage = Util.GetStringLanguageTable(LanguageTable_string.파티원_둘중_하나가_진행_불가능);
            }

            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Invite_Obtain, strLanguage);
        }

        /// <summary>
        /// 파티 게임 시작 연출 (NG_PARTY_START_BATTLE_NOTICE)
        /// </summary>
        private static void OnRecv_NG_PARTY_START_BATTLE_NOTICE(Packet packet)
        {
            // The server's start notice triggers the multiplayer launch flow for every party
            // member who receives it.
            LobbyUI.instance.MultiGameLaunchingProcess();
        }

        /// <summary>
        /// 파티 아이템 변화 동기화
        /// </summary>
        private static void OnRecv_NG_PARTY_EQUIP_CHANGE_NOTICE(Packet packet)
        {
            long change_usn = 0;
            packet.Read(ref change_usn);

            Log_Args(change_usn);

            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            PartyMemberInfo partyMember = PartyInviteInfo.GetPartyMember(change_usn);
            // Fields are read only for a known member, in member-list order without usn and OS.
            // For an unknown usn the rest of the packet is left unread.
            if (partyMember != null)
            {
                packet.Read(ref partyMember.nickname);
                packet.Read(ref partyMember.charItemCode);
                packet.Read(ref partyMember.exp);
                // The level is derived from the new exp, as in the member list handler.
                partyMember.level = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, (int)partyMember.exp);
                packet.Read(ref partyMember.elo_point);

                packet.Read(ref partyMember.elo_ranking);

                packet.Read(ref partyMember.gunItemCode);
                packet.Read(ref partyMember.gunLevel);

                packet.Read(ref partyMember.isReady);

                packet.Read(ref partyMember.vip_Level);

                packet.Read(ref partyMember.clanName);
                packet.Read(ref partyMember.clanMark);
            }

            LobbyUI.instance.RefreshUI_MultiParty_PartyList();
        }

        /// <summary>
        /// 파티 맵 변경
        /// </summary>
        private static void OnRecv_NG_PARTY_MAP_CHANGE_NOTICE(Packet packet)
        {
        }

        /// <summary>
        /// 파티 호스트 변경
        /// </summary>
        private static void OnRecv_NG_PARTY_HOST_NOTICE(Packet packet)
        {
            long newHost_usn = 0;
            packet.Read(ref newHost_usn);

            Log_Args(newHost_usn);

            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            // The new host is stored as room master and marked ready with the value 1.
            PartyInviteInfo.RoomMasterUSN = newHost_usn;
            PartyMemberInfo partyMember = PartyInviteInfo.GetPartyMember(newHost_usn);
            if (partyMember != null)
            {
                partyMember.isReady = 1;
            }
            LobbyUI.instance.RefreshUI_MultiParty_PartyList();


            // If this client is now room master, the friend invite list is refreshed with usn 0.
            if (PartyInviteInfo.IsRoomMaster() == true)
            {
                LobbyUI.instance.RefreshUI_MultiParty_FriendList(0);
            }
        }

        /// <summary>
        /// 파티 더미 캐릭터 이동
        /// </summary>
        private static void OnRecv_NG_PARTY_DUMMY_MOVE_NOTICE(Packet packet)
        {
        }

        /// <summary>
        /// 파티 더미 퍼포먼스 연동
        /// </summary>
        private static void OnRecv_NG_PARTY_DUMMY_ROTATION_ANIMATION_NOTICE(Packet packet)
        {
        }

        /// <summary>
        /// 파티원 음성 채팅 ON/OFF
        /// </summary>
        private static void OnRecv_NG_PARTY_VOICE_ON_OFF_NOTICE(Packet packet)
        {
            // Fields are read as speaker usn, on/off flag, then voice id. They are forwarded only
            // while the lobby UI exists.
            long usn = 0;
            packet.Read(ref usn);

            var onoffcheck = false;
            packet.Read(ref onoffcheck);

            var voiceID = string.Empty;
            packet.Read(ref voiceID);

            if (LobbyUI.instance != null)
                LobbyUI.instance.VoiecOnOff(onoffcheck, voiceID, usn);
        }
        #endregion

        #region 파티 초대, 수락, 아웃 관련 (C2S)
        /// <summary>
        /// 파티 초대 전송
        /// </summary>
        public static void OnSend_NG_PARTY_INVITE_REQ(byte gameMode, byte maxUserCount, byte gameLevel, ushort modeInfoIndex, long to_usn, string to_nickname)
        {
            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            // Only the room master can invite, and a usn that is already a member is never invited
            // again.
            if (PartyInviteInfo.IsRoomMaster() == false)
            {
                return;
            }

            PartyMemberInfo member = PartyInviteInfo.GetPartyMember(to_usn);
            if (member != null)
            {
                return;
            }

            // Records the pending invitee. OnRecv_NG_PARTY_INVITE_ACK clears it when the answer
            // arrives.
            PartyInviteInfo.to_usn = to_usn;

            // The inviter always reports itself as ready, using the value 1.
            byte isReady = 1;

            PartyMemberInfo my = Util.GetMyPartyMemberInfo();
            // Party settings come first, then the target, then the inviter's own member info. The
            // runtime type of each member field decides how it is written.
            OnSendPacket( (ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_PARTY_INVITE_REQ,
                // PARTY INFO
                gameMode, maxUserCount, gameLevel, modeInfoIndex,

                // TO PLAYER INFO
                to_usn, to_nickname,

                // MY MEMBER INFO
                my.usn, my.nickname,
                my.charItemCode,
                my.exp,
                my.elo_point,
                my.elo_ranking,
                my.gunItemCode,
                my.gunLevel,
                isReady,
                my.vip_Level,
                my.clanName,
                my.clanMark,
                my.os );
        }

        /// <summary>
        /// 파티 요청 응답
        /// </summary>
        public static void OnSend_NG_PARTY_RESPONSE_REQ(byte yesno)
        {
            var gameRegistry = Core.Singleton.Get<GameRegistry>();

            //---------------------
            // PARTY INFO
            UInt32 partyId = gameRegistry.PartyInviteInfo.PartyID;
            long from_usn = gameRegistry.PartyInviteInfo.from_usn;
            string from_nickname = gameRegistry.PartyInviteInfo.from_nickname;

            PartyMemberInfo my = Util.GetMyPartyMemberInfo();
            OnSendPacket( (ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_PARTY_RESPONSE_REQ,
                yesno,
                partyId,

                from_usn,
                from_nickname,

                my.usn, my.nickname,
                my.charItemCode,
                my.exp,
                my.elo_point,
                my.elo_ranking,
                my.gunItemCode,
                my.gunLevel,
                (byte)0,
                my.vip_Level,
                my.clanName,
                my.clanMark,
                my.os );
        }

        /// <summary>
        /// 게임 시작 이후 파티 나가기
        /// </summary>
        public static void OnSend_NG_PARTY_LEAVE_REQ()
        {
            // If the server does not count the user as in a party, only local party data is reset
            // and nothing is sent.
            if( Util.IsInParty_onServer() == false)
            {
                Core.Singleton.Get<GameRegistry>().PartyInviteInfo.Init();
                return;
            }

            OnSendPacket( (ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_PARTY_LEAVE_REQ );
        }

        /// <summary>
        /// 파티 레디 버튼 클릭 패킷 (파티방에 패킷 보냄)
        /// </summary>
        public static void OnSend_NG_PARTY_READY_BATTLE_REQ(byte isReady = 255)
        {
            if (Util.IsInParty_onServer() == false)
            {
                return;
            }

            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            PartyMemberInfo my = PartyInviteInfo.GetPartyMember( (long)Core.Singleton.Get<GameRegistry>().User.USN );
            if (my != null)
            {
                int iReady = 0;
                // 0 and 1 are sent as given. Any other value, including the default 255, toggles
                // the stored state: 1 becomes 1 ^ 1 = 0, and 0 becomes 1.
                if(isReady == 0 || isReady == 1)
                {
                    iReady = isReady;
                }
                else
                {
                    // NOTE : 현재 레디 상태의 반대를 보낸다.
                    iReady = my.isReady;
                    iReady ^= 1;
                }

                // The chosen value is narrowed to one byte for the game-server ready request.
                OnSendPacket( (ushort)NGUSER_GAMESERVER_PROTOCOL.NG_PARTY_READY_BATTLE_REQ,
                    (byte)iReady );
            }
        }

        /// <summary>
        /// 파티 게임 시작 요청 (파티방에 패킷 보냄)
        /// </summary>
        public static void OnSend_NG_PARTY_START_BATTLE_REQ()
        {
            // Outside a party no request is sent. The game launches locally, in single mode when
            // the mode factory index is 8 and in multi mode otherwise.
            if (Util.IsInParty_onServer() == false)
            {
                var registry = Core.Singleton.Get<GameRegistry>();
                if (registry.ModeInfo.iFactoryIndex == 8)
                {
                    LobbyUI.instance.SingleGameLaunchingProcess();
                }
                else
                {
                    LobbyUI.instance.MultiGameLaunchingProcess();
                }
                
                return;
            }


            //---------------------
            // 파티 모드
            PartyInviteInfo PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            // Only the room master can ask the server to start the party battle.
            if( PartyInviteInfo.IsRoomMaster() == false)
            {
                return;
            }

            OnSendPacket( (ushort)NGUSER_GAMESERVER_PROTOCOL.NG_PARTY_START_BATTLE_REQ );
        }

        /// <summary>
        /// 파티 아이템 변경 완료 패킷
        /// </summary>
        public static void OnSend_NG_PARTY_EQUIP_CHANGE_REQ()
        {
            // Outside a party, local party info is reset instead of sending.
            if (Util.IsInParty_onServer() == false)
            {
                Util.InitPartyInfo();
                return;
            }

            //---------------------
            // PARTY INFO
            PartyMemberInfo my = Util.GetMyPartyMemberInfo();
            // Only character, gun code and gun level are sent. Receivers read these as part of the
            // longer field list in OnRecv_NG_PARTY_EQUIP_CHANGE_NOTICE.
            OnSendPacket( (ushort)NGUSER_GAMESERVER_PROTOCOL.NG_PARTY_EQUIP_CHANGE_REQ,
                my.charItemCode,
                my.gunItemCode,
                my.gunLevel );
        }

        /// <summary>
        /// 파티 again
        /// </summary>
        public static void OnSend_NG_PARTY_AGAIN_REQ()
        {
            if (Util.IsInParty_onServer() == false)
            {
                return;
            }


            var PartyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            // The room master flag becomes 1 or 0. The same byte is sent again as the team index,
            // so the master sends team 1 and other members team 0.
            byte isRoomMaster = PartyInviteInfo.IsRoomMaster() == true ? (byte)1 : (byte)0;
            PartyMemberInfo my = Util.GetMyPartyMemberInfo();

            byte teamIndex = isRoomMaster;

            // The message carries the party id, the master flag, the user's member fields, the
            // team index and the stored party settings. It is sent while PartyInviteInfo still
            // holds them.
            OnSendPacket( (ushort)NGUSER_GAMESERVER_PROTOCOL.NG_PARTY_AGAIN_REQ,
                PartyInviteInfo.PartyID,
                isRoomMaster,

                my.usn,
                my.nickname,
                my.charItemCode,
                my.exp,
                my.elo_point,
                my.elo_ranking,
                my.gunItemCode,
                my.gunLevel,
                teamIndex,
                my.vip_Level,
                my.clanName,
                my.clanMark,
                PartyInviteInfo.gameModeIndex,
                PartyInviteInfo.maxUserCount,
                PartyInviteInfo.GameLevel,
                PartyInviteInfo.modeInfoIndex);


            // Local party info is reset right after sending, so later reads of PartyInviteInfo no
            // longer show this party.
            Util.InitPartyInfo();
        }

        /// <summary>
        /// 음성 채팅 ON/OFF 패킷
        /// </summary>
        public static void OnSend_NG_PARTY_VOICE_ON_OFF_REQ( bool onoffcheck)
        {
            PartyInviteInfo partyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;

            PartyMemberInfo member = partyInviteInfo.GetPartyMember((long)Core.Singleton.Get<GameRegistry>().User.USN);
            // Voice state is sent only while the user is in the local member list, and it carries
            // the member's stored usn.
            if (member == null)
            {
                return;
            }

            OnSendPacket( (ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_PARTY_VOICE_ON_OFF_REQ,
                member.usn,
                onoffcheck);
        }

        // 파티 채팅 전송 (C2S)
        public static void OnSend_NG_CHAT_MSG_REQ(byte type, string text)
        {
            // Only party-mode chat is sent through here, and only while in a party on the server.
            // Other chat types return without sending.
            if (type != (byte)NGUSER_CHAT_MODE.NCM_PARTY)
            {
                return;
            }

            if (!Util.IsInParty_onServer())
            {
                return;
            }

            OnSendPacket((ushort)NGUSER_CHATSERVER_PROTOCOL.NG_CHAT_MSG_REQ,
                type,
                text);
        }
        #endregion

        /// <summary>
        /// 게임 시작 알림 (NG_ROUND_START_NOTICE)
        /// </summary>
        private static void OnRecv_NG_ROUND_START_NOTICE(Packet packet)
        {

        }

        /// <summary>
        /// 브로드 캐스트 (NG_BROADCAST_NOTICE)
        /// </summary>
        private static void OnRecv_NG_BROADCAST_NOTICE(Packet packet)
        {

        }

        /// <summary>
        /// 캐릭터 상태 변경
        /// </summary>
        private static void OnRecv_NG_PLAY_MOVE_NOTICE(Packet packet)
        {

        }

        /// <summary>
        /// 남은 시간 (NG_PLAY_REMAIN_TIME_NOTICE)
        /// </summary>
        private static void OnRecv_NG_PLAY_REMAIN_TIME_NOTICE(Packet packet)
        {

        }

        /// <summary>
        /// 인게임 상태 확인
        /// </summary>
        private static void OnRecv_NG_ALIVE_CHECK_EXCEPT_ACK(Packet packet)
        {

        }
        #endregion


        #region 패킷별 처리 - [SEND]

        #region 추가 매치 메이킹 취소 (NG_SEARCHGAME_CANCEL_REQ)
        public static void OnSend_NG_SEARCHGAME_CANCEL_REQ()
        {
            // The cancel request has no payload.
            OnSendPacket((ushort)NGUSER_GAMESERVER_PROTOCOL.NG_SEARCHGAME_CANCEL_REQ);
        }
        #endregion

        #region 게임 종료 정보 송신 (NG_GAMEEND_REQ)
        /// <summary>
        /// 게임 종료 정보 송신
        /// </summary>
        public static void OnSend_NG_GAMEEND_REQ(byte isWin)
        {
            // The result goes out as a single byte, written with the byte overload.
            OnSendPacket((ushort)NGUSER_LOBBYSERVER_PROTOCOL.NG_GAMEEND_REQ,
                         isWin);
        }
        #endregion

        #endregion
    }
}
