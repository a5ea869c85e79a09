// Part of the web server stand-in: the friends. Each player's list holds the other usns with their tab key as
// PROTOCOL_FRIENDLIST (75) asks for it: "N" for friends; no request ("R" sent, "A" received) is ever pending, as
// PROTOCOL_FRIEND_ADD (76) makes friends of both at once. PROTOCOL_FRIEND_STATE_CHANGE (77) with a "D" state
// takes the pair off each other's lists, any other state changes nothing.
// PROTOCOL_GET_LAST_CONNECT_DATE (140) and PROTOCOL_CLAN_SIMPLE_INFOS (225) answer a comma list of usns.
// An empty answer is ERR_NO_DATA, as the clans' are.
using System;
using System.Collections.Generic;
using System.Linq;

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

        // args: protocol, usn, "N", "R" or "A".
        object _FriendList(WebUser user, List<string> args)
        {
            string state = args.Count > 2 ? args[2] : "N";
            var rows = _FriendsOf(user.Usn).Where(f => f.Value == state).Select(f => new Dictionary<string, object>
            {
                { "usn", f.Key }, { "nick", _users.TryGetValue(f.Key, out WebUser u) ? u.Nick : "User" + f.Key }, { "level", 1 },
                { "exp", 0 }, { "vip_level", 0 }, { "fire_point", 0 }, { "defence_point", 0 }, { "kakao_f", "N" },
                { "last_login_date", DateTime.Now.ToString("yyyyMMddHHmmss") }, { "hire_datetime", string.Empty },
            }).ToArray();
            return rows.Length == 0 ? _Error(ErrNoData) : _Ok(rows);
        }

        // args: protocol, usn, friend usn, kakao "Y"/"N".
        object _FriendAdd(WebUser user, List<string> args)
        {
            long funs = args.Count > 2 && long.TryParse(args[2], out long f) ? f : 0;
            _FriendsOf(user.Usn)[funs] = "N";
            _FriendsOf(funs)[user.Usn] = "N";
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
