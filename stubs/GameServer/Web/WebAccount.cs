// Stands in for the game's web server (see WebServer.cs): a new account's money, the session token check, the PvP
// ranking, the alarm settings, the weapon records, items used up and the review prompt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        const int ErrInvalidUserToken = -602;

        // A new account's gold, jewels and exp: START_GOLD, START_JEWEL and START_EXP, read when the server starts
        // (otherwise 1000 gold, 10 jewels, no exp), so that a player can start as one who has played a while.
        public int StartGold { get; set; } = (int)_EnvNumber("START_GOLD", 1000);
        public int StartJewel { get; set; } = (int)_EnvNumber("START_JEWEL", 10);
        public int StartExp { get; set; } = (int)_EnvNumber("START_EXP", 0);
        // Items mailed to a new account (START_MAIL, item codes with commas, e.g. a selection box and a mercenary).
        public string[] StartMail { get; set; } = (Environment.GetEnvironmentVariable("START_MAIL") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);

        // args: usn, user token. A later login of the same account hands out a new token, so the
        // older client's check fails.
        object _CheckUserToken(WebUser user, List<string> args)
        {
            if (args.Count < 3 || args[2] != user.Token)
            {
                return _Error(ErrInvalidUserToken);
            }
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "vresult", 1 } });
        }

        // The player's place among every account by the ELO points all its saved matches move, 1 for the best.
        object _EloRanking(WebUser user)
        {
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "elo_ranking", 1 + _users.Values.Count(u => _Elo(u, null) > _Elo(user, null)) } });
        }
    
        // args: usn, night (SMS) alarm, push alarm (1 on, 0 off), Kakao flags. Kept as the login's
        // push_alarm reads it: 0 both, 1 push only, 2 night only, 3 neither.
        object _SettingAlarm(WebUser user, List<string> args)
        {
            bool night = args.Count > 2 && args[2] == "1";
            bool push = args.Count > 3 && args[3] == "1";
            user.PushAlarm = push ? (night ? 0 : 1) : (night ? 2 : 3);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "push_alarm", user.PushAlarm } });
        }

        // Each weapon record (title) the player has played, with its totals.
        object _GunRecordInfo(WebUser user)
        {
            return _Ok(user.GunRecords.Select((r, i) => new Dictionary<string, object>
            {
                { "usn", user.Usn }, { "index", i + 1 }, { "title_info", r.Key }, { "win", r.Value[0] }, { "lose", r.Value[1] },
                { "kill", r.Value[2] }, { "death", r.Value[3] }, { "assist", r.Value[4] }, { "headshot", r.Value[5] },
            }).ToArray());
        }

        // args: usn, title, win, lose, kill, death, assist, headshot: added to that record's totals.
        object _SaveGunRecord(WebUser user, List<string> args)
        {
            int[] totals;
            if (!user.GunRecords.TryGetValue(args[2], out totals))
            {
                user.GunRecords[args[2]] = totals = new int[6];
            }
            for (int i = 0; i < totals.Length; i++)
            {
                totals[i] += int.TryParse(args.Count > i + 3 ? args[i + 3] : null, out int v) ? v : 0;
            }
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "title_info", args[2] } });
        }
    
        // args: usn, skill slot, item code, isn, count: the count is taken from that stack.
        object _UseItem(WebUser user, List<string> args)
        {
            WebUser.Owned owned = user.Items.Find(o => o.Isn.ToString() == args[4] && o.ItemCode == args[3]);
            int count = int.Parse(args[5]);
            if (owned == null || owned.Count < count)
            {
                return _Error(ErrNoData);
            }
            owned.Count -= count;
            return _Ok(owned.Row(user));
        }

        // args: usn, times the review prompt was answered; the user row's popup_count, which keeps it from showing again.
        object _SaveReviewCount(WebUser user, List<string> args)
        {
            user.PopupCount = int.Parse(args[2]);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "popup_count", user.PopupCount } });
        }
    }
}
