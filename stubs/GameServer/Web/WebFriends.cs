// Part of the web server stand-in: the friends. Each player's list holds the other usns with their tab key as
// PROTOCOL_FRIENDLIST (75) asks for it: "N" for friends, "R" a request sent, "A" one received. PROTOCOL_FRIEND_ADD
// (76) sends a request to an existing player, or, to one who asked first, makes friends of both; PROTOCOL_FRIEND_STATE_CHANGE
// (77) with a "D" state takes the pair off each other's lists, any other state changes nothing. PROTOCOL_SEARCH_FRIEND (95)
// finds players by nickname, PROTOCOL_GET_RECOMMANDLIST (96) offers the newest players not linked yet, PROTOCOL_RETAIN_FRIEND (82)
// hires a friend for 8 hours and PROTOCOL_SEND_FRIEND_MEDAL (83) gives a friend a medal, a friend-point mail, once a day each.
// PROTOCOL_GET_LAST_CONNECT_DATE (140) and PROTOCOL_CLAN_SIMPLE_INFOS (225) answer a comma list of usns.
// An empty answer is ERR_NO_DATA, as the clans' are; refusals answer the friend errors UIUtil.CheckFriendErrorCode knows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        readonly Dictionary<long, Dictionary<long, string>> _friends = new Dictionary<long, Dictionary<long, string>>();

        Dictionary<long, string> _FriendsOf(long usn)
        {
            if (!_friends.TryGetValue(usn, out Dictionary<long, string> list))
            {
                _friends[usn] = list = new Dictionary<long, string>();
            }
            return list;
        }

        static IEnumerable<long> _UsnList(List<string> args)
        {
            return (args.Count > 1 ? args[1] : string.Empty).Split(',').Select(s => long.TryParse(s, out long usn) ? usn : 0).Where(usn => usn != 0);
        }

        const int ErrNotRetainFriend = -311, ErrNotSendMedal = -312, ErrExistFriend = -315, ErrExistRequest = -316;
        // The day each pair last gave a medal or hired.
        readonly Dictionary<(long, long), DateTime> _medalSent = new Dictionary<(long, long), DateTime>();
        readonly Dictionary<(long, long), DateTime> _hired = new Dictionary<(long, long), DateTime>();

        // The total exp of each user level, from the game's exp table (Resources/Factory beside the program, row 1).
        static readonly int[] UserLevelExp = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Factory", "dfExpTableInfo.json")))
            .First(r => (int)r["iFactoryIndex"] == 1)["Table"].Select(t => (int)t["exp"]).ToArray();

        Dictionary<string, object> _FriendRow(long owner, long usn)
        {
            int exp = _users.TryGetValue(usn, out WebUser u) ? u.Exp : 0;
            return new Dictionary<string, object>
            {
                { "usn", usn }, { "nick", _Nick(usn) }, { "level", UserLevelExp.Count(e => exp >= e) }, { "exp", exp },
                { "vip_level", 0 }, { "fire_point", 0 }, { "defence_point", 0 }, { "kakao_f", "N" },
                { "last_login_date", DateTime.Now.ToString("yyyyMMddHHmmss") },
                { "hire_datetime", _hired.TryGetValue((owner, usn), out DateTime hired) ? hired.AddHours(8).ToString("yyyyMMddHHmmss") : string.Empty },
            };
        }

        // args: protocol, usn, "N", "R" or "A".
        object _FriendList(WebUser user, List<string> args)
        {
            string state = args.Count > 2 ? args[2] : "N";
            return _Rows(_FriendsOf(user.Usn).Where(f => f.Value == state).Select(f => _FriendRow(user.Usn, f.Key)));
        }

        // args: protocol, usn, friend usn, kakao "Y"/"N".
        object _FriendAdd(WebUser user, List<string> args)
        {
            long funs = args.Count > 2 && long.TryParse(args[2], out long f) ? f : 0;
            if (funs == user.Usn || !_users.ContainsKey(funs))
            {
                return _Error(ErrNoData);
            }
            _FriendsOf(user.Usn).TryGetValue(funs, out string state);
            if (state == "N" || state == "R")
            {
                return _Error(state == "N" ? ErrExistFriend : ErrExistRequest);
            }
            _FriendsOf(user.Usn)[funs] = state == "A" ? "N" : "R";
            _FriendsOf(funs)[user.Usn] = state == "A" ? "N" : "A";
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        // Friend protocols 82, 83 (usn, friend usn), 95 (usn, nickname) and 96 (usn, level).
        object _FriendProtocol(int protocol, WebUser user, List<string> args)
        {
            string text = args.Count > 2 ? args[2] : string.Empty;
            if (protocol == 95 || protocol == 96)
            {
                return _Rows(_users.Values.Where(u => u != user && u.Nick.Length > 0 && (protocol == 95 ? u.Nick == text : !_FriendsOf(user.Usn).ContainsKey(u.Usn)))
                    .OrderByDescending(u => u.Created).Take(10).Select(u => _FriendRow(user.Usn, u.Usn)));
            }
            long funs = long.TryParse(text, out long f) ? f : 0;
            Dictionary<(long, long), DateTime> done = protocol == 82 ? _hired : _medalSent;
            if (!_FriendsOf(user.Usn).TryGetValue(funs, out string state) || state != "N"
                || done.TryGetValue((user.Usn, funs), out DateTime last) && last.Date == DateTime.Today)
            {
                return _Error(protocol == 82 ? ErrNotRetainFriend : ErrNotSendMedal);
            }
            done[(user.Usn, funs)] = DateTime.Now;
            if (protocol == 83)
            {
                _users[funs].AddMail(FriendPointCode, 1);
            }
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        // args: protocol, usn, friend usn, state.
        object _FriendStateChange(WebUser user, List<string> args)
        {
            long funs = args.Count > 2 && long.TryParse(args[2], out long f) ? f : 0;
            if (args.Count > 3 && args[3].Contains("D"))
            {
                _FriendsOf(user.Usn).Remove(funs);
                _FriendsOf(funs).Remove(user.Usn);
                return _Ok(new Dictionary<string, object> { { "del_cnt", 0 } });
            }
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        object _LastConnectDates(List<string> args)
        {
            return _Ok(_UsnList(args).Distinct().Select(usn => new Dictionary<string, object>
            {
                { "usn", usn }, { "last_login_date", DateTime.Now.ToString(ClanDateFormat) },
            }).ToArray());
        }

        object _ClanSimpleInfos(List<string> args)
        {
            var rows = _UsnList(args).Select(usn => Clans.Find(c => c.Members.Contains(usn)) is WebClan clan
                ? new Dictionary<string, object> { { "usn", usn }, { "clan_name", clan.Name }, { "clan_mark", int.TryParse(clan.Mark, out int mark) ? mark : 0 } }
                : null).Where(row => row != null).ToArray();
            return rows.Length == 0 ? _Error(ErrNoData) : _Ok(rows);
        }
    }
}
