// Stands in for the game's web server (see WebServer.cs): the session token check and the PvP ranking.
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        const int ErrInvalidUserToken = -602;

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

        // The player's place among every account by ELO point, 1 for the best.
        object _EloRanking(WebUser user)
        {
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "elo_ranking", 1 + _users.Values.Count(u => u.Elo > user.Elo) } });
        }
    }
}
