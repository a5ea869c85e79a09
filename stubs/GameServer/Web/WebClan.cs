// Part of the web server stand-in: the clans. A member's clan answers PROTOCOL_CLAN_MYCLAN_NAME (219),
// a clan looked up by name PROTOCOL_CLAN_SEARCH_LIST (202); a player without a clan has no data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Web
{
    public sealed class WebClan
    {
        public uint Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Master { get; set; } = string.Empty;
        public string Mark { get; set; } = string.Empty;
        public List<long> Members { get; } = new List<long>();
        public DateTime Created { get; } = DateTime.Now;
    }

    public sealed partial class WebServer
    {
        // The clan answers' dates are read with Convert.ToDateTime.
        const string ClanDateFormat = "yyyy-MM-dd HH:mm:ss";

        public List<WebClan> Clans { get; } = new List<WebClan>();

        object _MyClanName(WebUser user)
        {
            WebClan clan = Clans.Find(c => c.Members.Contains(user.Usn));
            if (clan == null)
            {
                return _Error(ErrNoData);
            }
            string today = DateTime.Now.ToString(ClanDateFormat);
            return _Ok(new Dictionary<string, object>
            {
                { "clan_name", clan.Name }, { "clan_coin", 0 }, { "clan_season_no", SeasonNo }, { "last_daily_check_date", string.Empty },
                { "aid_point_daily", 0 }, { "aid_point_weekly", 0 }, { "aid_point_season", 0 }, { "aid_give_cnt", 0 },
                { "reflesh_count", 0 }, { "reflesh_date", today }, { "next_season_startdate", DateTime.Now.AddDays(30).ToString(ClanDateFormat) },
            });
        }

        // args: protocol, clan name, exact ("Y") or a part of it.
        object _ClanSearch(List<string> args)
        {
            bool exact = args.Count > 2 && args[2] == "Y";
            var rows = Clans.Where(c => exact ? c.Name == args[1] : c.Name.Contains(args[1])).Select(c => new Dictionary<string, object>
            {
                { "clanid", c.Id }, { "crank", 0 }, { "clan_name", c.Name }, { "master_nick", c.Master }, { "join_type", 0 },
                { "join_limit", 0 }, { "join_members", c.Members.Count }, { "aid_point_weekly", 0 }, { "aid_point_season", 0 },
                { "clan_notice", string.Empty }, { "clan_description", string.Empty }, { "cexp", 0 }, { "tier_point", 0 },
                { "reg_date", c.Created.ToString(ClanDateFormat) }, { "clan_mark", c.Mark },
                { "admin_nick_01", string.Empty }, { "admin_nick_02", string.Empty }, { "admin_nick_03", string.Empty },
            }).ToArray();
            return rows.Length == 0 ? _Error(ErrNoData) : _Ok(rows);
        }
    }
}
