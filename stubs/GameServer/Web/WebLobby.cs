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
}
