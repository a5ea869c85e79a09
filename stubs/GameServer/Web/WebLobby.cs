// Part of the web server stand-in: the lobby's own protocols (nickname, season, hot time, notices).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        const int ErrBanNickname = -35;
        // A claim the data refuses (a mission not cleared or claimed before): the client shows its message, where
        // no data (-98) would be retried as a fault.
        const int ErrData = -3;

        // The season's end (protocol 40) and the hot times (139): SEASON_END_MINUTES and HOT_TIME_MINUTES, read when
        // the server starts, bring the end near or start a hot time of double exp and gold in every mode.
        public DateTime SeasonEnd { get; set; } = DateTime.Now.AddMinutes(_EnvNumber("SEASON_END_MINUTES", 30 * 24 * 60));
        public List<WebHotTime> HotTimes { get; } = _EnvNumber("HOT_TIME_MINUTES", 0) > 0
            ? new List<WebHotTime> { new WebHotTime(0, 200, 200, DateTime.Now, DateTime.Now.AddMinutes(_EnvNumber("HOT_TIME_MINUTES", 0))) }
            : new List<WebHotTime>();

        // The consecutive-attendance event running (ATTENDANCE_EVENT_NO, read when the server starts; 0: none),
        // which the user row names and whose calendar protocol 114 answers.
        public int AttendanceEventNo { get; set; } = (int)_EnvNumber("ATTENDANCE_EVENT_NO", 0);

        object _UserInfo(WebUser user)
        {
            Dictionary<string, object> row = user.UserRow();
            row["attendance_event_no"] = AttendanceEventNo;
            return _Ok(row);
        }

        object _AttendanceContinueInfo(WebUser user, List<string> args)
        {
            if (AttendanceEventNo == 0 || args.Count < 3 || args[2] != AttendanceEventNo.ToString())
            {
                return _Error(ErrNoData);
            }
            return _AttendanceInfo(user.AttendanceContinue);
        }

        static double _EnvNumber(string name, double otherwise)
        {
            return double.TryParse(Environment.GetEnvironmentVariable(name), out double minutes) ? minutes : otherwise;
        }

        // A season that has ended (to the second, as the date is sent) gives way to the next one, a month long.
        object _SeasonInfo()
        {
            while (SeasonEnd.AddTicks(-(SeasonEnd.Ticks % TimeSpan.TicksPerSecond)) <= DateTime.Now)
            {
                SeasonNo++;
                SeasonEnd = SeasonEnd.AddDays(30);
            }
            return _Ok(new Dictionary<string, object> { { "season_no", SeasonNo }, { "end_date", SeasonEnd.ToString("yyyyMMddHHmmss") } });
        }

        object _HotTimeList()
        {
            // No hot time is answered as no data, which the client takes quietly.
            if (HotTimes.Count == 0)
            {
                return _Error(ErrNoData);
            }
            return _Ok(HotTimes.Select(h => new Dictionary<string, object>
            {
                { "stage_id", h.StageId }, { "up_exp", h.UpExp }, { "up_gold", h.UpGold }, { "up_count", 0 },
                { "startdate", h.Start.ToString("yyyyMMddHHmmss") }, { "enddate", h.End.ToString("yyyyMMddHHmmss") },
            }).ToArray());
        }

        // The nickname filter the game ships (Resources/ETC/Filter_Nick.txt beside the program), one pattern a line.
        static readonly string[] NickFilter = _ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "ETC", "Filter_Nick.txt"));

        static string[] _ReadLines(string path)
        {
            return File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Length > 0).ToArray() : new string[0];
        }

        // A name with a filtered word is refused with that word ("slang"), a name another player has is refused as taken.
        object _SetNick(WebUser user, List<string> args)
        {
            string nick = args.Count > 2 ? args[2] : string.Empty;
            string slang = NickFilter.FirstOrDefault(w => Regex.IsMatch(nick, w, RegexOptions.IgnoreCase));
            if (slang != null)
            {
                return new Dictionary<string, object> { { "result", ErrBanNickname }, { "rows", new[] { new Dictionary<string, object> { { "slang", slang } } } } };
            }
            if (nick.Length == 0 || _users.Values.Any(u => u != user && u.Nick == nick))
            {
                return _Error(ErrDuplicateNickname);
            }
            user.Nick = nick;
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "nick", nick } });
        }
    }

    // A hot time: the mode (stage id, 0 for all), the exp and gold rates in percent, and when it runs.
    public sealed class WebHotTime
    {
        public WebHotTime(int stageId, int upExp, int upGold, DateTime start, DateTime end)
        {
            StageId = stageId;
            UpExp = upExp;
            UpGold = upGold;
            Start = start;
            End = end;
        }

        public int StageId { get; }
        public int UpExp { get; }
        public int UpGold { get; }
        public DateTime Start { get; }
        public DateTime End { get; }
    }
}
