// Stands in for the game's own lobby and game-room TCP server. It relays and answers what the
// client sends (connect, chat, whisper, friends, party, matchmaking, game-room entry, in-match
// relays, game end) and holds no game rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public sealed partial class LobbyServer : IDisposable
    {
        // Protocol numbers re-declared from the client's protocol lists.
        const ushort GameEnterReq = 1, GameEnterAck = 2, CharInfoReq = 3, EnterNotice = 4, ExitNotice = 6,
            UserListNotice = 9, GameStartNotice = 11, GameEndReq = 12, GameEndNotice = 13,
            LoadCompleteReq = 16, LoadCompleteNotice = 17, PlayStartNotice = 18, RoundEndReq = 20, RoundEndNotice = 21,
            BroadcastReq = 22, BroadcastNotice = 23, MoveReq = 26, DamageReq = 28, SkillReq = 32, MultiDamageReq = 34,
            SpawnItemReq = 41, SpawnItemNotice = 42, DestroyObjectReq = 43, DestroyObjectNotice = 44,
            HpRecoverReq = 45, HpRecoverAck = 46, LatencyReq = 47, LatencyAck = 48, VoiceReq = 54, VoiceNotice = 55;
        const ushort ChatMsgReq = 2003, ChatMsgAck = 2004, WhisperReq = 2005, WhisperAck = 2006, WhisperSuccessAck = 2007,
            ChatHeartbeatReq = 2008;
        const ushort SearchGameReq = 40004, SearchGameAck = 40005, ConnectReq = 40002, ConnectAck = 40003,
            ItemAnnounceReq = 40006, ItemAnnounceAck = 40007, SearchCancelReq = 40009,
            FriendListReq = 40010, FriendOnlineAck = 40011, FriendOfflineAck = 40012, FriendAddReq = 40013, FriendDelReq = 40014,
            PartyInviteReq = 40015, PartyInviteAck = 40016, PartyResponseReq = 40017, PartyResponseAck = 40018,
            PartyEnterSuccessAck = 40019, PartyResponseFailAck = 40020, PartyMemberListNotice = 40021,
            PartyLeaveReq = 40022, PartyLeaveNotice = 40023, PartyReadyReq = 40024, PartyReadyNotice = 40025,
            PartyStartReq = 40026, PartyStartAck = 40027, PartyStartNotice = 40028,
            PartyEquipReq = 40029, PartyEquipNotice = 40030, PartyHostNotice = 40033,
            ClanUpdateReq = 40035, ClanUpdateNotice = 40036, PartyVoiceReq = 40046, PartyVoiceNotice = 40047;
        const byte ResponseYes = 0, ResponseNotConnectUser = 4, ResponseFull = 6, StartNotReady = 1;
        const byte ChatParty = 3, ChatClan = 2;
        const byte ClanJoin = 1, ClanLeave = 2, ClanKick = 7, ClanCreate = 11;
        const string InGameWhisper = "_INGAME_WHISPER_";

        readonly object _gate = new object();
        readonly TcpListener _listener;
        readonly List<Client> _clients = new List<Client>();
        readonly List<Party> _parties = new List<Party>();
        readonly List<Ticket> _tickets = new List<Ticket>();
        readonly List<Room> _rooms = new List<Room>();
        Timer _matchTimer;
        uint _nextNetId = 1000, _nextPartyId = 1, _nextRoomId = 1;
        // The modes a party plays in teams, as the mode table's rows (dfModeInfo) give their play type.
        static readonly byte[] TeamModes = { 2, 4, 5, 6, 9 };

        public LobbyServer(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public string Address { get { return "127.0.0.1"; } }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        /// <summary>
        /// The dfBattleInfo row a matched game is played on; when not set, one of the mode's group as the
        /// client's map list groups them (individual 3002-3005, team 3011-3013), by the play type the search sends or
        /// the party's mode has.
        /// </summary>
        public ushort? BattleInfoIndex { get; set; }

        public ushort GamePlayTime { get; set; } = 300;

        /// <summary>
        /// How long a search waits for more players before its game starts with those queued.
        /// </summary>
        public TimeSpan MatchWait { get; set; } = TimeSpan.FromSeconds(3);

        /// <summary>
        /// The nickname shown for a user, as the web server knows it.
        /// </summary>
        public Func<long, string> NicknameOf { get; set; } = usn => "User" + usn;

        public void Start()
        {
            _listener.Start();
            _listener.BeginAcceptTcpClient(_OnAccept, null);
            _matchTimer = new Timer(_ => _Match(), null, 100, 100);
        }

        public void Dispose()
        {
            _matchTimer?.Dispose();
            _listener.Stop();
            lock (_gate)
            {
                foreach (var c in _clients.ToArray())
                {
                    c.Tcp.Close();
                }
            }
        }

        void _OnAccept(IAsyncResult result)
        {
            TcpClient tcp;
            try
            {
                tcp = _listener.EndAcceptTcpClient(result);
                _listener.BeginAcceptTcpClient(_OnAccept, null);
            }
            catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
            {
                return;
            }
            var client = new Client { Tcp = tcp, Stream = tcp.GetStream() };
            lock (_gate)
            {
                _clients.Add(client);
            }
            new Thread(() => _Serve(client)) { IsBackground = true }.Start();
        }

        void _Serve(Client client)
        {
            byte[] header = new byte[4];
            try
            {
                while (_ReadExactly(client.Stream, header, 4))
                {
                    byte[] body = new byte[BitConverter.ToUInt16(header, 0) - 4];
                    if (!_ReadExactly(client.Stream, body, body.Length))
                    {
                        break;
                    }
                    lock (_gate)
                    {
                        _Handle(client, new Message(BitConverter.ToUInt16(header, 2), body));
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            lock (_gate)
            {
                _Drop(client);
            }
        }

        static bool _ReadExactly(Stream stream, byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    return false;
                }
                offset += read;
            }
            return true;
        }

        static void _Send(Client to, Message message)
        {
            byte[] data = message.ToArray();
            try
            {
                to.Stream.Write(data, 0, data.Length);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }

        void _Handle(Client c, Message m)
        {
            switch (m.Command)
            {
                case ConnectReq: _Connect(c, m); break;
                case ChatHeartbeatReq: break;
                case ChatMsgReq: _Chat(c, m); break;
                case WhisperReq: _Whisper(c, m); break;
                case FriendListReq: _FriendList(c, m); break;
                case FriendAddReq: _FriendAdd(c, m); break;
                case FriendDelReq: c.Watching.Remove(m.ReadLong()); break;
                case ItemAnnounceReq: _ItemAnnounce(c, m); break;
                case SearchGameReq: _SearchGame(c, m); break;
                case SearchCancelReq: _tickets.RemoveAll(t => t.Members.Contains(c)); break;
                case PartyInviteReq: _PartyInvite(c, m); break;
                case PartyResponseReq: _PartyResponse(c, m); break;
                case PartyLeaveReq: _PartyLeave(c); break;
                case PartyReadyReq: _PartyReady(c, m); break;
                case PartyStartReq: _PartyStart(c); break;
                case PartyEquipReq: _PartyEquip(c, m); break;
                case PartyVoiceReq: _PartyVoice(c, m); break;
                case ClanUpdateReq: _ClanUpdate(c, m); break;
                case GameEnterReq: _GameEnter(c, m); break;
                case CharInfoReq: _CharInfo(c, m); break;
                case LoadCompleteReq: _LoadComplete(c, m); break;
                case GameEndReq: _GameEnd(c, m); break;
                case RoundEndReq: _ToRoom(c, new Message(RoundEndNotice).Bytes(m.Rest()), true); break;
                case BroadcastReq: _ToRoom(c, new Message(BroadcastNotice).Bytes(m.Rest()), true); break;
                case SpawnItemReq: _ToRoom(c, new Message(SpawnItemNotice).Bytes(m.Rest()), true); break;
                case DestroyObjectReq: _ToRoom(c, new Message(DestroyObjectNotice).Bytes(m.Rest()), true); break;
                case DamageReq: _Damage(c, m); break;
                case MoveReq:
                case SkillReq:
                case MultiDamageReq:
                    _ToRoom(c, new Message((ushort)(m.Command + 1)).Bytes(m.Rest()), false);
                    break;
                case HpRecoverReq: _Send(c, new Message(HpRecoverAck).Byte(0)); break;
                case LatencyReq: _Send(c, new Message(LatencyAck)); break;
                case VoiceReq: _ToRoom(c, new Message(VoiceNotice).Bool(m.ReadBool()).String(c.Nickname), false); break;
                case WhisperAck: break;
            }
        }

        IEnumerable<Client> _Online { get { return _clients.Where(x => x.Usn != 0); } }

        Client _ByUsn(long usn)
        {
            return _Online.LastOrDefault(x => x.Usn == usn);
        }

        void _Connect(Client c, Message m)
        {
            m.ReadUShort();
            m.ReadString();
            c.Usn = m.ReadLong();
            m.ReadByte();
            c.Clid = m.ReadUInt();
            m.ReadString();
            m.ReadString();
            c.Nickname = NicknameOf(c.Usn);
            c.NetId = _nextNetId++;
            _Send(c, new Message(ConnectAck).Byte(0).UInt(c.NetId));
            _SendAnnouncements(c);
            foreach (var watcher in _Online.Where(x => x != c && x.Watching.Contains(c.Usn)))
            {
                _Send(watcher, new Message(FriendOnlineAck).Byte(1).Long(c.Usn));
            }
        }

        void _Drop(Client c)
        {
            _clients.Remove(c);
            _tickets.RemoveAll(t => t.Members.Contains(c));
            if (c.Usn == 0 || _ByUsn(c.Usn) != null)
            {
                return;
            }
            if (c.Room == null)
            {
                _PartyLeave(c);
            }
            else
            {
                _ToRoom(c, new Message(ExitNotice).UInt(c.NetId), false);
            }
            foreach (var watcher in _Online.Where(x => x.Watching.Contains(c.Usn)))
            {
                _Send(watcher, new Message(FriendOfflineAck).Long(c.Usn));
            }
        }

        void _Chat(Client c, Message m)
        {
            byte type = m.ReadByte();
            string text = m.ReadString();
            IEnumerable<Client> to;
            if (type == ChatParty)
            {
                to = c.Party == null ? new[] { c } : c.Party.Members.Select(x => x.Client);
            }
            else if (type == ChatClan)
            {
                to = _Online.Where(x => x.Room == null && (x == c || (c.Clid != 0 && x.Clid == c.Clid)));
            }
            else
            {
                to = _Online.Where(x => x.Room == null);
            }
            foreach (var x in to.ToList())
            {
                _Send(x, new Message(ChatMsgAck).Byte(type).String(c.Nickname).String(text).UShort(0).UInt(0));
            }
        }

        void _Whisper(Client c, Message m)
        {
            string target = m.ReadString();
            string text = m.ReadString();
            var to = _Online.LastOrDefault(x => x.Nickname == target);
            if (to == null)
            {
                return;
            }
            _Send(to, new Message(WhisperAck).String(c.Nickname).String(text).UShort(0).UInt(c.NetId));
            if (text != InGameWhisper)
            {
                _Send(c, new Message(WhisperSuccessAck).String(target).String(text));
            }
        }

        void _FriendList(Client c, Message m)
        {
            int count = m.ReadByte();
            var online = new List<long>();
            for (int i = 0; i < count; i++)
            {
                long usn = m.ReadLong();
                c.Watching.Add(usn);
                if (_ByUsn(usn) != null)
                {
                    online.Add(usn);
                }
            }
            var ack = new Message(FriendOnlineAck).Byte((byte)online.Count);
            online.ForEach(usn => ack.Long(usn));
            _Send(c, ack);
        }

        void _FriendAdd(Client c, Message m)
        {
            long usn = m.ReadLong();
            c.Watching.Add(usn);
            if (_ByUsn(usn) != null)
            {
                _Send(c, new Message(FriendOnlineAck).Byte(1).Long(usn));
            }
        }

        void _ItemAnnounce(Client c, Message m)
        {
            var notice = new Message(ItemAnnounceAck).String(c.Nickname).String(m.ReadString()).Byte(m.ReadByte()).Byte(m.ReadByte());
            foreach (var x in _Online.Where(x => x.Room == null).ToList())
            {
                _Send(x, notice);
            }
        }

        void _ClanUpdate(Client c, Message m)
        {
            byte[] body = m.Rest();
            var r = new Message(ClanUpdateReq, body);
            long target = r.ReadLong();
            r.ReadString();
            byte type = r.ReadByte();
            uint clid = r.ReadUInt();
            // The member a join, creation, leave or kick is about belongs to the clan from now on, or to none.
            foreach (var x in _Online.Where(x => x.Usn == target))
            {
                x.Clid = type == ClanJoin || type == ClanCreate ? clid : type == ClanLeave || type == ClanKick ? 0 : x.Clid;
            }
            var notice = new Message(ClanUpdateNotice).Bytes(body);
            foreach (var x in _Online.Where(x => x == c || x.Usn == target || (clid != 0 && x.Clid == clid)).ToList())
            {
                _Send(x, notice);
            }
        }

        // Party

        void _PartyInvite(Client c, Message m)
        {
            byte mode = m.ReadByte(), maxUser = m.ReadByte(), level = m.ReadByte();
            ushort modeInfo = m.ReadUShort();
            long toUsn = m.ReadLong();
            string toNickname = m.ReadString();
            var me = Member.Read(m, c);
            var party = c.Party;
            if (party == null)
            {
                party = new Party { Id = _nextPartyId++, Master = c, Mode = mode, MaxUser = maxUser, Level = level, ModeInfo = modeInfo };
                party.Members.Add(me);
                _parties.Add(party);
                c.Party = party;
            }
            var to = _ByUsn(toUsn);
            if (to == null || to.Room != null)
            {
                _Send(c, new Message(PartyInviteAck).Byte(ResponseNotConnectUser).Long(toUsn).String(toNickname).UInt(party.Id));
                return;
            }
            if (party.Members.Count >= party.MaxUser)
            {
                _Send(c, new Message(PartyInviteAck).Byte(ResponseFull).Long(toUsn).String(toNickname).UInt(party.Id));
                return;
            }
            _Send(to, new Message(PartyResponseAck).UInt(party.Id).Long(c.Usn).String(me.Nickname)
                .Byte(party.Mode).Byte(party.MaxUser).Byte(party.Level).UShort(party.ModeInfo));
        }

        void _PartyResponse(Client c, Message m)
        {
            byte answer = m.ReadByte();
            uint partyId = m.ReadUInt();
            m.ReadLong();
            m.ReadString();
            var me = Member.Read(m, c);
            var party = _parties.FirstOrDefault(p => p.Id == partyId);
            if (party == null)
            {
                _Send(c, new Message(PartyResponseFailAck).Byte(1).Long(c.Usn));
                return;
            }
            if (answer == ResponseYes && party.Members.Count >= party.MaxUser)
            {
                _Send(c, new Message(PartyResponseFailAck).Byte(1).Long(c.Usn));
                answer = ResponseFull;
            }
            if (answer == ResponseYes)
            {
                _PartyLeave(c);
                party.Members.Add(me);
                c.Party = party;
                foreach (var x in party.Members.Select(x => x.Client).Where(x => x == c || party.Members.Count == 2))
                {
                    _Send(x, new Message(PartyEnterSuccessAck).UInt(party.Id).Long(party.Master.Usn).String(party.Master.Nickname)
                        .Byte(party.Mode).Byte(party.MaxUser).Byte(party.Level).UShort(party.ModeInfo));
                }
            }
            _Send(party.Master, new Message(PartyInviteAck).Byte(answer).Long(c.Usn).String(me.Nickname).UInt(party.Id));
            if (answer == ResponseYes)
            {
                _PartyMemberList(party);
            }
        }

        void _PartyMemberList(Party party)
        {
            var notice = new Message(PartyMemberListNotice).UInt(party.Id).Long(party.Master.Usn).Byte((byte)party.Members.Count);
            party.Members.ForEach(x => x.Write(notice, true));
            party.Members.ForEach(x => _Send(x.Client, notice));
        }

        void _PartyLeave(Client c)
        {
            var party = c.Party;
            if (party == null)
            {
                return;
            }
            var notice = new Message(PartyLeaveNotice).Long(c.Usn);
            party.Members.ForEach(x => _Send(x.Client, notice));
            party.Members.RemoveAll(x => x.Client == c);
            c.Party = null;
            if (party.Members.Count == 0)
            {
                _parties.Remove(party);
                return;
            }
            if (party.Master == c)
            {
                party.Master = party.Members[0].Client;
                party.Members[0].Ready = 1;
                party.Members.ForEach(x => _Send(x.Client, new Message(PartyHostNotice).Long(party.Master.Usn)));
            }
        }

        void _PartyReady(Client c, Message m)
        {
            var member = c.Party?.Members.First(x => x.Client == c);
            if (member == null)
            {
                return;
            }
            member.Ready = m.ReadByte();
            c.Party.Members.ForEach(x => _Send(x.Client, new Message(PartyReadyNotice).Long(c.Usn).Byte(member.Ready)));
        }

        void _PartyStart(Client c)
        {
            var party = c.Party;
            if (party == null || party.Master != c)
            {
                return;
            }
            if (party.Members.Any(x => x.Client != c && x.Ready != 1))
            {
                _Send(c, new Message(PartyStartAck).Byte(StartNotReady));
                return;
            }
            party.Members.ForEach(x => _Send(x.Client, new Message(PartyStartNotice)));
            _tickets.Add(new Ticket
            {
                Members = party.Members.Select(x => x.Client).ToList(),
                Key = "party" + party.Mode + "/" + party.ModeInfo,
                PlayType = TeamModes.Contains(party.Mode) ? 2 : 1,
                MaxUser = party.MaxUser,
                Since = DateTime.UtcNow,
            });
        }

        void _PartyEquip(Client c, Message m)
        {
            var member = c.Party?.Members.First(x => x.Client == c);
            if (member == null)
            {
                return;
            }
            member.CharItemCode = m.ReadString();
            member.GunItemCode = m.ReadString();
            member.GunLevel = m.ReadByte();
            var notice = new Message(PartyEquipNotice);
            member.Write(notice, false);
            c.Party.Members.ForEach(x => _Send(x.Client, notice));
        }

        void _PartyVoice(Client c, Message m)
        {
            if (c.Party == null)
            {
                return;
            }
            var notice = new Message(PartyVoiceNotice).Long(m.ReadLong()).Bool(m.ReadBool()).String(c.Usn.ToString());
            c.Party.Members.ForEach(x => _Send(x.Client, notice));
        }

        // Matchmaking

        void _SearchGame(Client c, Message m)
        {
            byte maxUser = m.ReadByte();
            m.ReadUShort();
            m.ReadByte();
            byte match = m.ReadByte(), playType = m.ReadByte();
            string key = match + "/" + playType + "/" + m.ReadByte();
            _tickets.RemoveAll(t => t.Members.Contains(c));
            _tickets.Add(new Ticket { Members = new List<Client> { c }, Key = key, PlayType = playType, MaxUser = Math.Max((byte)1, maxUser), Since = DateTime.UtcNow });
        }

        void _Match()
        {
            lock (_gate)
            {
                foreach (var group in _tickets.GroupBy(t => t.Key).ToList())
                {
                    var queued = group.OrderBy(t => t.Since).ToList();
                    int maxUser = queued[0].MaxUser;
                    var taken = new List<Ticket>();
                    foreach (var t in queued)
                    {
                        if (taken.Sum(x => x.Members.Count) + t.Members.Count <= maxUser)
                        {
                            taken.Add(t);
                        }
                    }
                    int count = taken.Sum(x => x.Members.Count);
                    if (count == 0 || (count < maxUser && DateTime.UtcNow - queued[0].Since < MatchWait))
                    {
                        continue;
                    }
                    taken.ForEach(t => _tickets.Remove(t));
                    _StartRoom(taken, taken[0].PlayType);
                }
            }
        }

        // The members of one ticket take one team, each ticket the team with fewer seats so far.
        void _StartRoom(List<Ticket> tickets, int playType)
        {
            var room = new Room { Id = _nextRoomId++, Password = (uint)Environment.TickCount };
            ushort map = BattleInfoIndex ?? (ushort)(playType == 2 ? Random.Shared.Next(3011, 3014) : Random.Shared.Next(3002, 3006));
            uint ip = BitConverter.ToUInt32(IPAddress.Loopback.GetAddressBytes(), 0);
            foreach (var ticket in tickets)
            {
                byte team = (byte)(room.Seats.Count(s => s.Team == 0) <= room.Seats.Count(s => s.Team == 1) ? 0 : 1);
                foreach (var p in ticket.Members)
                {
                    room.Seats.Add(new Seat { Usn = p.Usn, NetId = p.NetId, Nickname = p.Nickname, Team = team, Index = (byte)room.Seats.Count });
                    _Send(p, new Message(SearchGameAck).Byte(0).UShort(map).UInt(room.Id).UInt(room.Password)
                        .UInt(ip).UShort((ushort)Port).UShort(GamePlayTime).UInt(p.NetId));
                }
            }
            room.HostId = room.Seats[0].NetId;
            _rooms.Add(room);
        }

        // Game room

        void _GameEnter(Client c, Message m)
        {
            uint netId = m.ReadUInt();
            uint roomId = m.ReadUInt();
            uint password = m.ReadUInt();
            long usn = m.ReadLong();
            var room = _rooms.FirstOrDefault(r => r.Id == roomId && r.Password == password);
            var seat = room?.Seats.FirstOrDefault(s => s.Usn == usn);
            if (seat == null)
            {
                _Send(c, new Message(GameEnterAck).Byte(1));
                return;
            }
            m.ReadString();
            seat.ClanName = m.ReadString();
            seat.ClanMark = m.ReadString();
            c.Usn = usn;
            c.NetId = seat.NetId;
            c.Nickname = seat.Nickname;
            c.Room = room;
            seat.Client = c;
            _Send(c, new Message(GameEnterAck).Byte(0).UInt(seat.NetId).UShort(0).Byte(seat.Team).Byte(seat.Index).UInt(1).UShort(0));
        }

        void _CharInfo(Client c, Message m)
        {
            var room = c.Room;
            var seat = room?.Seats.First(s => s.Client == c);
            if (seat == null)
            {
                return;
            }
            seat.CharInfo = _WithSkills(m.Rest());
            foreach (var other in room.Seats.Where(s => s != seat && s.Client != null && s.CharInfo != null))
            {
                _Send(other.Client, _UserData(new Message(EnterNotice), room, seat));
            }
            var ready = room.Seats.Where(s => s.CharInfo != null).ToList();
            var list = new Message(UserListNotice).UInt(room.HostId).Byte((byte)ready.Count);
            ready.ForEach(s => _UserData(list, room, s));
            _Send(c, list);
            if (room.Seats.All(s => s.CharInfo != null))
            {
                _ToRoom(c, new Message(GameStartNotice).UInt(1).UInt(0), true);
            }
        }

        static Message _UserData(Message to, Room room, Seat s)
        {
            return to.Byte(s.NetId == room.HostId ? (byte)1 : (byte)0).UInt(s.NetId).String(s.Nickname).Byte(s.Team).Byte(s.Index)
                .UInt(0).Int(0).Int(1).String(s.ClanName).String(s.ClanMark).Int(0).Bytes(s.CharInfo);
        }

        /// <summary>
        /// The character info the client sends may end before its skills; others read three.
        /// </summary>
        static byte[] _WithSkills(byte[] info)
        {
            var r = new Message(CharInfoReq, info);
            r.ReadUInt(); r.ReadString(); r.ReadUInt(); r.ReadUInt(); r.ReadUInt();
            for (int i = 0; i < 5; i++)
            {
                r.ReadUInt(); r.ReadString(); r.ReadUInt();
            }
            for (int i = 0; i < 2; i++)
            {
                r.ReadUInt(); r.ReadString();
                for (int j = 0; j < 6; j++)
                {
                    r.ReadUInt();
                }
            }
            if (r.HasMore)
            {
                return info;
            }
            var skills = new Message(CharInfoReq);
            for (int i = 0; i < 3; i++)
            {
                skills.UInt(0).String(string.Empty).UInt(0);
            }
            byte[] tail = skills.ToArray();
            return info.Concat(tail.Skip(4)).ToArray();
        }

        void _LoadComplete(Client c, Message m)
        {
            var seat = c.Room?.Seats.First(s => s.Client == c);
            if (seat == null)
            {
                return;
            }
            seat.Loaded = true;
            _health[c.NetId] = m.ReadFloat();
            _ToRoom(c, new Message(LoadCompleteNotice).UInt(c.NetId).Float(_health[c.NetId]), true);
            if (c.Room.Seats.All(s => s.Loaded))
            {
                _ToRoom(c, new Message(PlayStartNotice), true);
            }
        }

        void _GameEnd(Client c, Message m)
        {
            var room = c.Room;
            if (room == null || room.Ended)
            {
                return;
            }
            room.Ended = true;
            var seat = room.Seats.First(s => s.Client == c);
            byte winTeam = m.ReadByte() == 1 ? seat.Team : (byte)(1 - seat.Team);
            var notice = new Message(GameEndNotice).Byte(winTeam).Byte((byte)room.Seats.Count);
            room.Seats.ForEach(s => notice.UInt(s.NetId).Byte(0).Byte(0).Byte(0));
            _ToRoom(c, notice, true);
            _rooms.Remove(room);
        }

        void _ToRoom(Client from, Message message, bool includeSender)
        {
            if (from.Room == null)
            {
                return;
            }
            foreach (var s in from.Room.Seats.Where(s => s.Client != null && (includeSender || s.Client != from)))
            {
                _Send(s.Client, message);
            }
        }

        sealed class Client
        {
            public TcpClient Tcp;
            public NetworkStream Stream;
            public long Usn;
            public string Nickname = string.Empty;
            public uint Clid;
            public uint NetId;
            public Party Party;
            public Room Room;
            public readonly HashSet<long> Watching = new HashSet<long>();
        }

        sealed class Member
        {
            public Client Client;
            public long Usn;
            public string Nickname, CharItemCode, GunItemCode, ClanName, ClanMark;
            public uint Exp, EloPoint, EloRanking, Os;
            public byte GunLevel, Ready, VipLevel;

            public static Member Read(Message m, Client client)
            {
                return new Member
                {
                    Client = client, Usn = m.ReadLong(), Nickname = m.ReadString(), CharItemCode = m.ReadString(),
                    Exp = m.ReadUInt(), EloPoint = m.ReadUInt(), EloRanking = m.ReadUInt(), GunItemCode = m.ReadString(),
                    GunLevel = m.ReadByte(), Ready = m.ReadByte(), VipLevel = m.ReadByte(), ClanName = m.ReadString(),
                    ClanMark = m.ReadString(), Os = m.ReadUInt(),
                };
            }

            public void Write(Message m, bool withOs)
            {
                m.Long(Usn).String(Nickname).String(CharItemCode).UInt(Exp).UInt(EloPoint).UInt(EloRanking)
                    .String(GunItemCode).Byte(GunLevel).Byte(Ready).Byte(VipLevel).String(ClanName).String(ClanMark);
                if (withOs)
                {
                    m.UInt(Os);
                }
            }
        }

        sealed class Party
        {
            public uint Id;
            public Client Master;
            public byte Mode, MaxUser, Level;
            public ushort ModeInfo;
            public readonly List<Member> Members = new List<Member>();
        }

        sealed class Ticket
        {
            public List<Client> Members;
            public string Key;
            public int MaxUser, PlayType;
            public DateTime Since;
        }

        sealed class Room
        {
            public uint Id, Password, HostId;
            public bool Ended;
            public readonly List<Seat> Seats = new List<Seat>();
        }

        sealed class Seat
        {
            public Client Client;
            public long Usn;
            public uint NetId;
            public string Nickname, ClanName = string.Empty, ClanMark = string.Empty;
            public byte Team, Index;
            public byte[] CharInfo;
            public bool Loaded;
        }
    }
}
