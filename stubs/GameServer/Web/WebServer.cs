// Stands in for the game's web server: version.aspx (version, server address, key number) and
// USER/udata.aspx?u1=<protocol>&u2=... answering JSON {"result":..,"rows":[..]} the way the client's
// WebProcessor parses it, encrypted with the key number it handed out, from a small state per user.
// It answers requests for any host, so the client's fixed address reaches it through http_proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GameServer.Web
{
    public sealed partial class WebServer : IDisposable
    {
        // The client's key list (WebProcessor.Keys); key_no n selects entry n - 1.
        static readonly string[] Keys =
        {
            "ENCRYPTION_KEY_PLACEHOLDER_01", "ENCRYPTION_KEY_PLACEHOLDER_02", "ENCRYPTION_KEY_PLACEHOLDER_03",
            "ENCRYPTION_KEY_PLACEHOLDER_04", "ENCRYPTION_KEY_PLACEHOLDER_05", "ENCRYPTION_KEY_PLACEHOLDER_06",
            "ENCRYPTION_KEY_PLACEHOLDER_07", "ENCRYPTION_KEY_PLACEHOLDER_08", "ENCRYPTION_KEY_PLACEHOLDER_09",
            "ENCRYPTION_KEY_PLACEHOLDER_10",
        };

        readonly TcpListener _listener;
        readonly CancellationTokenSource _stop = new CancellationTokenSource();
        readonly Dictionary<string, WebUser> _accounts = new Dictionary<string, WebUser>();
        readonly Dictionary<long, WebUser> _users = new Dictionary<long, WebUser>();
        readonly object _lock = new object();
        long _nextUsn = 100001;

        public WebServer(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        // Key number handed out by version.aspx (1..10).
        public int KeyNo { get; set; } = 3;
        // The bundle version the server expects (PluginManager.BundleVersion_Code), sent as season_no.
        public int ClientVersion { get; set; } = 106;
        public int SeasonNo { get; set; } = 1;
        // Tutorial index of a new account: 0 sends it to the tutorial, 99999 straight to the lobby.
        public int NewUserTutorialIndex { get; set; }
        // Lobby/game TCP server address given out by version.aspx?u1=99.
        public string PvpIp { get; set; } = "127.0.0.1";
        public int PvpPort { get; set; }
        // Accounts whose login is refused (tests of the error path).
        public HashSet<string> RefusedAccounts { get; } = new HashSet<string>();
        // While set, every connection is closed unanswered, as by a server that cannot be reached.
        public bool Down { get; set; }

        public void Start()
        {
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Task.Run(_AcceptLoop);
        }

        public void Dispose()
        {
            _stop.Cancel();
            _listener.Stop();
        }

        public WebUser FindUser(long usn)
        {
            lock (_lock)
            {
                WebUser user;
                return _users.TryGetValue(usn, out user) ? user : null;
            }
        }

        async Task _AcceptLoop()
        {
            while (!_stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync(_stop.Token);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => _Serve(client));
            }
        }

        void _Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string target = _ReadRequest(stream);
                    if (target == null || Down)
                    {
                        return;
                    }
                    byte[] body = Encoding.UTF8.GetBytes(Answer(target));
                    string head = "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " +
                        body.Length + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head));
                    stream.Write(body);
                }
                catch (IOException)
                {
                }
            }
        }

        // Reads the request head and body; returns the request target (absolute or origin form).
        static string _ReadRequest(NetworkStream stream)
        {
            var head = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Add((byte)b);
                int n = head.Count;
                if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n')
                {
                    break;
                }
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
            string[] request = lines[0].Split(' ');
            if (request.Length < 2)
            {
                return null;
            }
            string length = lines.FirstOrDefault(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
            int remaining = length == null ? 0 : int.Parse(length.Substring(15).Trim());
            var buffer = new byte[4096];
            while (remaining > 0)
            {
                int read = stream.Read(buffer, 0, Math.Min(buffer.Length, remaining));
                if (read <= 0)
                {
                    break;
                }
                remaining -= read;
            }
            return request[1];
        }

        /// <summary>
        /// The answer text for a request target such as "http://version.example/version.aspx?u1=0&u2=1"
        /// or "/USER/udata.aspx?&lt;encrypted u1=..&amp;u2=..&gt;".
        /// </summary>
        public string Answer(string target)
        {
            int scheme = target.IndexOf("://", StringComparison.Ordinal);
            string path = scheme >= 0 ? target.Substring(target.IndexOf('/', scheme + 3)) : target;
            int q = path.IndexOf('?');
            string query = q >= 0 ? Uri.UnescapeDataString(path.Substring(q + 1)) : string.Empty;
            path = (q >= 0 ? path.Substring(0, q) : path).ToLowerInvariant();
            if (path.StartsWith("/sfp/", StringComparison.Ordinal))
            {
                return _Patch(path);
            }

            if (path.EndsWith("/version.aspx"))
            {
                List<string> args = _Args(query);
                return JsonConvert.SerializeObject(_Version(args));
            }
            if (path.EndsWith("/udata.aspx"))
            {
                bool encrypted = !query.StartsWith("u1=", StringComparison.Ordinal);
                string key = Keys[KeyNo - 1];
                // The values inside the encrypted text are still URL-escaped (nicknames, receipts).
                List<string> args = encrypted ? _Args(Decrypt(query, key)).ConvertAll(Uri.UnescapeDataString) : _Args(query);
                string json;
                lock (_lock)
                {
                    json = JsonConvert.SerializeObject(_Protocol(args));
                }
                return encrypted ? Encrypt(json, key) : json;
            }
            return "<html><body>" + path + "</body></html>";
        }

        static List<string> _Args(string query)
        {
            var args = new List<string>();
            foreach (string pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 1 && pair[0] == 'u' && int.TryParse(pair.Substring(1, eq - 1), out int n))
                {
                    while (args.Count < n)
                    {
                        args.Add(string.Empty);
                    }
                    args[n - 1] = pair.Substring(eq + 1);
                }
            }
            return args;
        }

        static object _Ok(params Dictionary<string, object>[] rows)
        {
            return new Dictionary<string, object> { { "result", 1 }, { "rows", rows.Length == 0 ? new[] { new Dictionary<string, object>() } : rows } };
        }

        static object _Error(int code)
        {
            return new Dictionary<string, object> { { "result", code }, { "rows", new[] { new Dictionary<string, object>() } } };
        }

        object _Version(List<string> args)
        {
            if (args.Count > 0 && args[0] == "99")
            {
                return _Ok(new Dictionary<string, object> { { "pvp_ip", PvpIp }, { "pvp_port", PvpPort } });
            }
            return _Ok(new Dictionary<string, object>
            {
                { "server_url", "127.0.0.1:" + Port },
                { "key_no", KeyNo },
                { "session_check_time", 300 },
                { "version_no", "1" },
                { "item_version_no", "1" },
                { "season_no", ClientVersion },
            });
        }

        // Error codes as the client's eErrorCode numbers them.
        const int ErrNoData = -98;
        const int ErrWebServer = -110;

        object _Protocol(List<string> args)
        {
            int protocol = args.Count > 0 && int.TryParse(args[0], out int p) ? p : -1;
            WebUser user = null;
            if (args.Count > 1 && long.TryParse(args[1], out long usn))
            {
                _users.TryGetValue(usn, out user);
            }

            switch (protocol)
            {
                case 15:  // PROTOCOL_LOGIN: type, account, language
                case 138: // PROTOCOL_LOGIN_NEW: type, account, os, market, "kr", language, platform, zone id, offset
                    return _Login(args);
                case 321: // PROTOCOL_EVENT_MISSION_LIST
                    return _EventMissionList();
                case 93: // PROTOCOL_GET_STORELIST: view type
                    return _StoreList();
                case 207: case 208: case 209: case 210: case 211: case 212: case 213: case 214: case 215: case 216:
                case 217: case 218: case 220: case 222: case 223: case 226: case 227: case 228: // PROTOCOL_CLAN_*: clan id second
                    return _ClanIdProtocol(protocol, args);
                case 202: // PROTOCOL_CLAN_SEARCH_LIST: clan name, exact
                    return _ClanSearch(args);
                case 140: // PROTOCOL_GET_LAST_CONNECT_DATE: usn list
                    return _LastConnectDates(args);
                case 225: // PROTOCOL_CLAN_SIMPLE_INFOS: usn list
                    return _ClanSimpleInfos(args);
                case 40: // PROTOCOL_GET_SEASON_INFO
                    return _SeasonInfo();
                case 139: // PROTOCOL_READ_HOT_TIME
                    return _HotTimeList();
            }

            if (user == null)
            {
                return _Error(ErrNoData);
            }

            switch (protocol)
            {
                case 201: case 203: case 204: case 205: case 206: case 229: case 230: case 231: case 232: case 999: // PROTOCOL_CLAN_*: usn second
                    return _ClanUserProtocol(protocol, user, args);
                case 82: case 83: case 95: case 96: // PROTOCOL_RETAIN_FRIEND, SEND_FRIEND_MEDAL, SEARCH_FRIEND, GET_RECOMMANDLIST
                    return _FriendProtocol(protocol, user, args);
                case 219: // PROTOCOL_CLAN_MYCLAN_NAME
                    return _MyClanName(user);
                case 75: // PROTOCOL_FRIENDLIST: usn, tab
                    return _FriendList(user, args);
                case 76: // PROTOCOL_FRIEND_ADD: usn, friend usn, kakao
                    return _FriendAdd(user, args);
                case 77: // PROTOCOL_FRIEND_STATE_CHANGE: usn, friend usn, state
                    return _FriendStateChange(user, args);
                case 61: // PROTOCOL_CHECK_USER_TOKEN: usn, user token
                    return _CheckUserToken(user, args);
                case 54: // PROTOCOL_PVP_TOPLEAGUE_RANKING
                    return _EloRanking(user);
                case 59: // PROTOCOL_ALARM_SETTING: usn, night, push, Kakao profile, Kakao message
                    return _SettingAlarm(user, args);
                case 33: // PROTOCOL_USE_ITEM: usn, skill slot, item code, isn, count
                    return _UseItem(user, args);
                case 137: // PROTOCOL_SAVE_REVIEW_COUNT: usn, count
                    return _SaveReviewCount(user, args);
                case 334: // PROTOCOL_GUNRECORD_INFO
                    return _GunRecordInfo(user);
                case 335: // PROTOCOL_GUNRECORD_SAVE: usn, title, win, lose, kill, death, assist, headshot
                    return _SaveGunRecord(user, args);
                case 2: // PROTOCOL_USERINFO: usn, season
                    return _UserInfo(user);
                case 3: // PROTOCOL_CHARACTERINFO
                    return _Ok(user.Characters.Select(c => c.Row(user)).ToArray());
                case 4: // PROTOCOL_WEAPONINFO
                    return _Ok(user.Weapons.Select(w => w.Row(user)).ToArray());
                case 5: // PROTOCOL_INVENTORY
                    return _Ok(user.Items.Select(i => i.Row(user)).ToArray());
                case 16: // PROTOCOL_NICKNAME: usn, nick
                case 87: // PROTOCOL_CHANGE_NICKNAME
                    return _SetNick(user, args);
                case 29: // PROTOCOL_STARCOUNTINFO
                    return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "game_type", 1 }, { "clear_rate", user.StarCount } });
                case 47: // PROTOCOL_GET_PVP_INFO: usn, game type
                    return _PvpInfo(user, args[2]);
                case 49: // PROTOCOL_SAVE_TUTORIALINDEX: usn, index
                    user.TutorialIndex = int.Parse(args[2]);
                    return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "tutorial_idx", user.TutorialIndex } });
                case 50: // PROTOCOL_GET_ACTPLAY_INFO
                    return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "play_type", 1 }, { "stage_no", 1 }, { "play_count", 0 } });
                case 105: // PROTOCOL_CREATE_GOOGLE_TID_NEW: usn, market, product, ...; the payload of the purchase
                    return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "tid", Guid.NewGuid().ToString("N") } });
                case 90: // PROTOCOL_PULLOUT_MULTI: usn, area, box item id, select area
                    return _BuyTenBoxes(user, int.Parse(args[3]));
                case 98: // PROTOCOL_BUY_PACKAGE: usn, item id, count
                    return _BuyPackage(user, int.Parse(args[2]), int.Parse(args[3]));
                case 104: // PROTOCOL_VERIFY_GOOGLE_RECIPT: usn, item id, count, json, signature, payload, order id
                    return _VerifyReceipt(user, int.Parse(args[2]), args[7]);
                case 106: // PROTOCOL_VERIFY_IOS_RECEIPT: usn, item id, count, "post", tid, transaction id
                    return _VerifyReceipt(user, int.Parse(args[2]), args[6]);
                case 112: // PROTOCOL_FREE_GET_ITEM
                    return _FreeGetItem(user);
                case 118: // PROTOCOL_REWARD_DATEITEM
                    return _RewardDateItem(user);
                case 122: // PROTOCOL_REWARD_COUPON_ITEM: usn, coupon code
                    return _RewardCoupon(user, args.Count > 2 ? args[2] : string.Empty);
                case 119: // PROTOCOL_REWARD_VIP
                    return _RewardVip(user);
                case 128: // PROTOCOL_MAIL_GET_PACKAGE: usn, mail seq
                    return _GetPostPackage(user, long.Parse(args[2]));
                case 129: // PROTOCOL_MAIL_ITEM_SELECT: usn, mail seq, chosen item id, use time
                    return _MailItemSelect(user, long.Parse(args[2]), int.Parse(args[3]));
                case 130: // PROTOCOL_MAIL_GET_CARTRIDGES: usn, mail seq, item id
                    return _MailGetCartridges(user, long.Parse(args[2]), int.Parse(args[3]));
                case 133: // PROTOCOL_KAKAO_ADD_INVITE_COUNT: usn, friend uuid
                    return _KakaoAddInvite(user, args.Count > 2 ? args[2] : string.Empty);
                case 134: // PROTOCOL_KAKAO_REWARD_INVITE: usn, tier
                    return _KakaoRewardInvite(user, int.Parse(args[2]));
                case 6: // PROTOCOL_BUYITEM: usn, item id, count
                    return _BuyItem(user, int.Parse(args[2]), int.Parse(args[3]));
                case 123: // PROTOCOL_GET_DAILY_BUY_INFO
                    return _DailyBuyInfo(user);
                case 35: // PROTOCOL_READ_MAIL_LIST: usn, view flag
                    return _ReadMailList(user);
                case 36: // PROTOCOL_SEND_MAIL: receiver usn, sender usn, ...
                    return _SendMail(user, args);
                case 53: // PROTOCOL_GET_MAIL_RESULT: usn, mail seq
                    return _GetMailResult(user, long.Parse(args[2]));
                case 322: // PROTOCOL_EVENT_MISSION_INFO
                    return _EventMissionInfo(user);
                case 113: // PROTOCOL_SAVE_EVENT_MISSION (the match's event progress): usn, event, mission, count
                case 323: // PROTOCOL_EVENT_MISSION_SAVE: usn, event, mission, count
                    return _SaveEventMission(user, int.Parse(args[2]), int.Parse(args[3]), int.Parse(args[4]));
                case 324: // PROTOCOL_EVENT_MISSION_REWARD: usn, event, mission
                    return _RewardEventMission(user, int.Parse(args[2]), int.Parse(args[3]));
                case 331: // PROTOCOL_GUNMISSION_INFO
                    return _GunMissionInfo(user);
                case 332: // PROTOCOL_GUNMISSION_SAVE: usn, record row, mission, count
                    return _SaveGunMission(user, int.Parse(args[2]), int.Parse(args[3]), int.Parse(args[4]));
                case 333: // PROTOCOL_GUNMISSION_REWARD: usn, record row, mission
                    return _RewardGunMission(user, int.Parse(args[2]), int.Parse(args[3]));
                case 301: // PROTOCOL_SENDTROOP_GETLIST
                    return _TroopList(user);
                case 302: // PROTOCOL_SENDTROOP_SETINFO
                    return _SendTroop(user, args);
                case 303: // PROTOCOL_SENDTROOP_REWARD
                    return _RewardTroop(user, args);
                case 42: // PROTOCOL_ATTENDANCE_INFO
                    return _AttendanceInfo(user.Attendance);
                case 43: // PROTOCOL_ATTENDANCE_REWARD: usn, user level, day
                    return _AttendanceReward(user, user.Attendance, int.Parse(args[3]));
                case 114: // PROTOCOL_ATTENDANCE_CONTINUE_INFO: usn, event
                    return _AttendanceContinueInfo(user, args);
                case 115: // PROTOCOL_ATTENDANCE_CONTINUE_REWARD: usn, event, user level, day
                    return _AttendanceReward(user, user.AttendanceContinue, int.Parse(args[4]));
                case 44: // PROTOCOL_LOAD_MISSION_INFO
                    return _LoadMissions(user);
                case 45: // PROTOCOL_SAVE_MISSION_RESULT: usn, "condition,count,..."
                    return _SaveMissions(user, args[2]);
                case 46: // PROTOCOL_REWARD_MISSION: usn, mission number
                    return _RewardMission(user, int.Parse(args[2]));
                case 11: // PROTOCOL_PULLOUT_ITEMMATERIAL: usn, area, box item id
                    return _BuyBox(user, int.Parse(args[3]));
                case 85: // PROTOCOL_MAIL_PULLOUT_GACHA: usn, area, box item id, count, mail seq
                    return _OpenMailedBox(user, int.Parse(args[3]), long.Parse(args[5]));
                case 67: // PROTOCOL_WEAPON_DISASSEMBLE: usn, weapon isn, weapon code
                    return _DisassembleWeapon(user, long.Parse(args[2]), args[3]);
                case 120: // PROTOCOL_ITEM_SELECT: usn, ticket item id, weapon item id, count, gun star
                    return _SelectItem(user, int.Parse(args[2]), int.Parse(args[3]));
                case 31: // PROTOCOL_SKILL_EQUIPINFO
                    return _SkillEquipInfo(user);
                case 32: // PROTOCOL_SAVE_SKILL_EQUIP: usn, play type, three skill codes each with its isn
                    return _SaveSkillEquip(user, args);
                case 19: // PROTOCOL_REINFORCE_WEAPON
                    return _UpgradeWeapon(user, args);
                case 86: // PROTOCOL_ITEM_SALE: usn, item code, isn
                    return _SellItem(user, args[2], long.Parse(args[3]));
                case 121: // PROTOCOL_SAVE_SKIN: usn, character isn
                    return _SaveSkin(user, long.Parse(args[2]));
                case 73: // PROTOCOL_REQUEST_DROP_OUT: the account waits for its withdrawal
                case 74: // PROTOCOL_CANCEL_DROP_OUT
                    user.DropOut = protocol == 73;
                    return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
                case 10: // PROTOCOL_SAVE_GAMERESULT: usn, character code and isn, weapon code and isn, play time, kills, assists, deaths, ...
                    user.SavedGames.Add(args.Skip(2).ToArray());
                    return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
                case 14: // PROTOCOL_GAMERESULT: usn, play id, game type, auto, 4 buffs, 3 isns, win/lose, ranking, room, added gold, aid point, kills, assists
                    return _GameResult(user, args);
                case 17: // PROTOCOL_EQUIPINFO
                    return _EquipInfo(user);
                case 18: // PROTOCOL_SAVE_EQUIP: usn, slot, ...
                    return _SaveEquip(user, args);
                case 55: // PROTOCOL_SAVE_GCM_TOKEN: usn, "A", push token, phone number
                    user.PushToken = args[3];
                    return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
                case 60: // PROTOCOL_SAVE_ADID: usn, advertising id, login type
                    user.Adid = args[2];
                    return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
            }
            // No case: the stand-in says so, and the client sees a server error.
            Console.WriteLine("web stand-in: no case for protocol " + protocol);
            return _Error(ErrWebServer);
        }

        // A match's reward: the gold the match added and its aid points, 100 exp for a win (1), 50 else; a hot time
        // running for every mode (stage 0) raises them by the rates protocol 139 announces.
        object _GameResult(WebUser user, List<string> args)
        {
            int Arg(int i) => args.Count > i && int.TryParse(args[i], out int v) ? v : 0;
            WebHotTime hot = HotTimes.FirstOrDefault(h => h.StageId == 0 && h.Start <= DateTime.Now && DateTime.Now < h.End);
            int gold = (Arg(15) + Arg(16)) * (hot != null ? hot.UpGold : 100) / 100;
            int exp = (Arg(12) == 1 ? 100 : 50) * (hot != null ? hot.UpExp : 100) / 100;
            user.Gold += gold;
            user.Exp += exp;
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "give_gold", gold }, { "give_exp", exp } });
        }

        // The player's record in one game type, from the matches saved for it (10: the game type and clear rate 13th
        // and 14th after the usn), in their order. The client holds no rating rule, so a plain one: a win (1) adds 20
        // ELO points and one to the streak, a loss (0) takes 20 (not below 0) and ends the streak, a draw (2) ends it.
        object _PvpInfo(WebUser user, string gameType)
        {
            int win = 0, lose = 0, streak = 0;
            foreach (string clearRate in user.SavedGames.Where(g => g[12] == gameType).Select(g => g[13]))
            {
                win += clearRate == "1" ? 1 : 0;
                lose += clearRate == "0" ? 1 : 0;
                streak = clearRate == "1" ? streak + 1 : 0;
            }
            return _Ok(new Dictionary<string, object>
            {
                { "usn", user.Usn }, { "season_no", SeasonNo }, { "elo_point", _Elo(user, gameType) }, { "star_point_pvp", 0 },
                { "win", win }, { "lose", lose }, { "win_still", streak }, { "up_pvp_level", 0 },
            });
        }

        // The ELO points the saved matches of a game type (null: of every type) move from the account's start.
        internal static int _Elo(WebUser user, string gameType)
        {
            int elo = user.Elo;
            foreach (string clearRate in user.SavedGames.Where(g => gameType == null || g[12] == gameType).Select(g => g[13]))
            {
                elo = Math.Max(0, elo + (clearRate == "1" ? 20 : clearRate == "0" ? -20 : 0));
            }
            return elo;
        }

        const int ErrDuplicateNickname = -61;

        object _Login(List<string> args)
        {
            string account = args.Count > 2 ? args[2] : string.Empty;
            if (account.Length == 0 || RefusedAccounts.Contains(account))
            {
                return _Error(ErrNoData);
            }
            WebUser user;
            if (!_accounts.TryGetValue(account, out user))
            {
                user = new WebUser(_nextUsn++, account, args[1], NewUserTutorialIndex);
                user.Gold = StartGold;
                user.Jewel = StartJewel;
                user.Exp = StartExp;
                foreach (string itemCode in StartMail)
                {
                    user.AddMail(itemCode, 1);
                }
                _accounts[account] = user;
                _users[user.Usn] = user;
            }
            user.Token = Guid.NewGuid().ToString("N");
            return _Ok(new Dictionary<string, object>
            {
                { "usn", user.Usn },
                { "user_token", user.Token },
                { "ustatus", user.DropOut ? "U" : "N" },
                { "login_type", user.LoginType },
                { "nick", user.Nick },
                { "tx_idx", user.Usn.ToString() },
                { "push_alarm", user.PushAlarm },
                { "create_date", user.Created.ToString("yyyyMMddHHmmss") },
            });
        }

        // AES-256 as the client's CryptoAES256: CBC, PKCS7, key SHA-256 of the key text, IV its first
        // 16 bytes, Base64 with '-' and '_' for '+' and '/'.
        public static string Encrypt(string plain, string key)
        {
            using (Aes aes = _Aes(key))
            {
                byte[] data = Encoding.UTF8.GetBytes(plain);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                return Convert.ToBase64String(cipher).Replace('+', '-').Replace('/', '_');
            }
        }

        public static string Decrypt(string cipherText, string key)
        {
            using (Aes aes = _Aes(key))
            {
                byte[] cipher = Convert.FromBase64String(cipherText.Trim().Replace(' ', '+').Replace('-', '+').Replace('_', '/'));
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        static Aes _Aes(string key)
        {
            byte[] keyBytes = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            Aes aes = Aes.Create();
            aes.Key = keyBytes;
            aes.IV = keyBytes.Take(16).ToArray();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
