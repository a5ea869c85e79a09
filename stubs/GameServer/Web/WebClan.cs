// Part of the web server stand-in: the clans (PROTOCOL_CLAN_* 201-232 and the donation, 999). Each clan keeps
// its members, master and admins (by nickname, as the client compares them), settings, join requests, notices
// and history; a member's coin, aid points and shop are the player's own (WebUserClan.cs), the daily ones
// started over each day. A clan's aid points are its members' sum. Refusals answer the eErrorCode numbers the
// client's ClanUtil.ParseErrCode knows.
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
        public string[] Admins { get; } = { string.Empty, string.Empty, string.Empty };
        // eClanJoinType: 0 closed, 1 free, 2 approval; the rank index a joiner needs.
        public int JoinType { get; set; } = 1;
        public int JoinLimit { get; set; }
        public string Description { get; set; } = string.Empty;
        public string Notice { get; set; } = string.Empty;
        public List<long> JoinRequests { get; } = new List<long>();
        public List<(string Nick, int Grade, string Message, DateTime Date)> Notices { get; } = new List<(string, int, string, DateTime)>();
        // eClanHistoryEvent numbers.
        public List<(string Nick, int Event, DateTime Date)> History { get; } = new List<(string, int, DateTime)>();
    }

    public sealed partial class WebServer
    {
        // The clan answers' dates are read with Convert.ToDateTime.
        const string ClanDateFormat = "yyyy-MM-dd HH:mm:ss";
        const int ClanCreateGold = 10000, ClanMaxMembers = 50;
        const int ErrClanAlreadyJoinReq = -701, ErrClanNoJoinReq = -702, ErrClanDuplicateName = -705, ErrClanNotFound = -706,
            ErrClanMembersLeft = -709, ErrClanNotMaster = -710, ErrClanNotMasterOrAdmin = -712, ErrClanMasterLeave = -713,
            ErrClanNotMember = -714, ErrClanMyClanExist = -716, ErrClanCreateGold = -717, ErrClanFull = -722, ErrClanOverDailyAid = -724,
            ErrClanOverAidReward = -725, ErrClanLackAidPoint = -726, ErrClanOverShopRefresh = -727, ErrClanLackCoin = -728, ErrClanOverShopBuy = -729;
        // Clan shop stock: item id, item code, count, price in clan coin, buys allowed until the next refresh.
        static readonly (int Id, string Code, int Count, int Price, int Limit)[] ClanShop = { (5501, "FP05501", 1, 30, 1), (31, "TK00031", 2, 10, 3) };
        // Aid point reward tiers (daily points) and their clan coin; a donation's gold and aid points by type.
        static readonly int[] AidRewardPoints = { 100, 250, 400 }, AidRewardCoins = { 10, 20, 30 };
        static readonly int[] DonationGold = { 100, 500, 1000 }, DonationAid = { 10, 60, 150 };
        uint _nextClanId = 1;

        public List<WebClan> Clans { get; } = new List<WebClan>();

        WebClan _ClanOf(long usn)
        {
            return Clans.Find(c => c.Members.Contains(usn));
        }

        string _Nick(long usn)
        {
            return _users.TryGetValue(usn, out WebUser u) ? u.Nick : "User" + usn;
        }

        static int _Grade(WebClan clan, string nick)
        {
            int admin = Array.IndexOf(clan.Admins, nick);
            return nick == clan.Master ? 2 : admin >= 0 ? 3 + admin : 0;
        }

        int _ClanAid(WebClan clan, bool season)
        {
            return clan.Members.Sum(usn => _users.TryGetValue(usn, out WebUser u) ? (season ? u.AidSeason : u.AidWeekly) : 0);
        }

        static void _ClearAdmin(WebClan clan, string nick)
        {
            for (int i = 0; i < clan.Admins.Length; i++)
            {
                clan.Admins[i] = clan.Admins[i] == nick ? string.Empty : clan.Admins[i];
            }
        }

        void _AddHistory(WebClan clan, long usn, int ev)
        {
            clan.History.Add((_Nick(usn), ev, DateTime.Now));
        }

        Dictionary<string, object> _ClanRow(WebClan c, int rank = 0)
        {
            return new Dictionary<string, object>
            {
                { "clanid", c.Id }, { "crank", rank }, { "clan_name", c.Name }, { "master_nick", c.Master }, { "join_type", c.JoinType },
                { "join_limit", c.JoinLimit }, { "join_members", c.Members.Count }, { "aid_point_weekly", _ClanAid(c, false) },
                { "aid_point_season", _ClanAid(c, true) }, { "clan_notice", c.Notice }, { "clan_description", c.Description },
                { "cexp", _ClanAid(c, false) }, { "tier_point", _ClanAid(c, true) }, { "reg_date", c.Created.ToString(ClanDateFormat) },
                { "clan_mark", c.Mark }, { "admin_nick_01", c.Admins[0] }, { "admin_nick_02", c.Admins[1] }, { "admin_nick_03", c.Admins[2] },
            };
        }

        Dictionary<string, object> _MemberRow(WebClan clan, long usn)
        {
            _users.TryGetValue(usn, out WebUser u);
            return new Dictionary<string, object>
            {
                { "usn", usn }, { "nick", _Nick(usn) }, { "mgrade", _Grade(clan, _Nick(usn)) }, { "aid_point_daily", u?.AidDaily ?? 0 },
                { "aid_point_weekly", u?.AidWeekly ?? 0 }, { "aid_point_season", u?.AidSeason ?? 0 }, { "exp", u?.Exp ?? 0 },
                { "join_date", (u?.ClanJoined ?? DateTime.Now).ToString(ClanDateFormat) }, { "last_login_date", DateTime.Now.ToString(ClanDateFormat) },
            };
        }

        static object _Rows(IEnumerable<Dictionary<string, object>> rows)
        {
            Dictionary<string, object>[] all = rows.ToArray();
            return all.Length == 0 ? _Error(ErrNoData) : _Ok(all);
        }

        object _MyClanName(WebUser user)
        {
            user.StartClanDay();
            WebClan clan = _ClanOf(user.Usn);
            if (clan == null)
            {
                return _Error(ErrNoData);
            }
            return _Ok(new Dictionary<string, object>
            {
                { "clan_name", clan.Name }, { "clan_mark", clan.Mark }, { "clan_coin", user.ClanCoin }, { "clan_season_no", SeasonNo },
                { "last_daily_check_date", user.ClanAttended == default ? string.Empty : user.ClanAttended.ToString(ClanDateFormat) },
                { "aid_point_daily", user.AidDaily }, { "aid_point_weekly", user.AidWeekly }, { "aid_point_season", user.AidSeason },
                { "aid_give_cnt", user.AidRewards }, { "reflesh_count", user.ShopRefreshes },
                { "reflesh_date", user.ShopRefreshed == default ? string.Empty : user.ShopRefreshed.ToString(ClanDateFormat) },
                { "next_season_startdate", DateTime.Now.AddDays(30).ToString(ClanDateFormat) },
            });
        }

        // args: protocol, clan name, exact ("Y") or a part of it.
        object _ClanSearch(List<string> args)
        {
            bool exact = args.Count > 2 && args[2] == "Y";
            return _Rows(Clans.Where(c => exact ? c.Name == args[1] : c.Name.Contains(args[1])).Select(c => _ClanRow(c)));
        }

        // The protocols keyed by a player (args[1] the usn): recommended clans, join requests, creation,
        // aid reward, clan shop and donation.
        object _ClanUserProtocol(int protocol, WebUser user, List<string> args)
        {
            user.StartClanDay();
            WebClan mine = _ClanOf(user.Usn);
            WebClan target = args.Count > 2 && uint.TryParse(args[2], out uint clid) ? Clans.Find(c => c.Id == clid) : null;
            switch (protocol)
            {
                case 201: // recommended: open clans the player is not in
                    return _Rows(Clans.Where(c => c.JoinType != 0 && c != mine).Take(10).Select(c => _ClanRow(c)));
                case 203: // the clans this player asked to join
                    return _Rows(Clans.Where(c => c.JoinRequests.Contains(user.Usn)).Select(c => _ClanRow(c)));
                case 204: // join request: usn, clan id
                    if (mine != null)
                        return _Error(ErrClanMyClanExist);
                    if (target == null)
                        return _Error(ErrClanNotFound);
                    if (target.JoinRequests.Contains(user.Usn))
                        return _Error(ErrClanAlreadyJoinReq);
                    target.JoinRequests.Add(user.Usn);
                    return _Ok(new Dictionary<string, object> { { "clanid", target.Id } });
                case 205: // join cancel: usn, clan id
                    if (target == null || !target.JoinRequests.Remove(user.Usn))
                        return _Error(ErrClanNoJoinReq);
                    return _Ok(new Dictionary<string, object> { { "clanid", target.Id } });
                case 206: // creation: usn, name, mark
                    if (mine != null)
                        return _Error(ErrClanMyClanExist);
                    if (Clans.Any(c => c.Name == args[2]))
                        return _Error(ErrClanDuplicateName);
                    if (user.Gold < ClanCreateGold)
                        return _Error(ErrClanCreateGold);
                    user.Gold -= ClanCreateGold;
                    var clan = new WebClan { Id = _nextClanId++, Name = args[2], Mark = args.Count > 3 ? args[3] : string.Empty, Master = user.Nick };
                    clan.Members.Add(user.Usn);
                    user.ClanJoined = DateTime.Now;
                    Clans.ForEach(c => c.JoinRequests.Remove(user.Usn));
                    Clans.Add(clan);
                    return _Ok(new Dictionary<string, object> { { "clanid", clan.Id } });
            }
            if (mine == null)
            {
                return _Error(ErrClanNotMember);
            }
            switch (protocol)
            {
                case 229: // aid reward: the next tier the day's aid points reach
                    if (user.AidRewards >= AidRewardPoints.Length)
                        return _Error(ErrClanOverAidReward);
                    if (user.AidDaily < AidRewardPoints[user.AidRewards])
                        return _Error(ErrClanLackAidPoint);
                    user.ClanCoin += AidRewardCoins[user.AidRewards++];
                    return _Ok(new Dictionary<string, object> { { "aid_give_cnt", user.AidRewards }, { "clan_coin", user.ClanCoin } });
                case 230: // shop buy: usn, item id, count
                    var row = ClanShop.FirstOrDefault(r => args.Count > 3 && r.Id.ToString() == args[2]);
                    int count = args.Count > 3 && int.TryParse(args[3], out int n) ? n : 0;
                    user.ClanShopBought.TryGetValue(row.Id, out int bought);
                    if (row.Code == null || count <= 0 || bought + count > row.Limit)
                        return _Error(ErrClanOverShopBuy);
                    if (user.ClanCoin < row.Price * count)
                        return _Error(ErrClanLackCoin);
                    user.ClanCoin -= row.Price * count;
                    user.ClanShopBought[row.Id] = bought + count;
                    user.Grant(row.Code, row.Count * count);
                    return _Ok(new Dictionary<string, object> { { "clan_coin", user.ClanCoin } });
                case 232: // shop refresh: costs as ClanUtil.GetShopRefreshCost, at most 10 a day
                    int cost = user.ShopRefreshes >= 6 ? 60 : user.ShopRefreshes == 5 ? 40 : user.ShopRefreshes == 4 ? 20 : user.ShopRefreshes == 3 ? 10 : 0;
                    if (user.ShopRefreshes >= 10)
                        return _Error(ErrClanOverShopRefresh);
                    if (user.ClanCoin < cost)
                        return _Error(ErrClanLackCoin);
                    user.ClanCoin -= cost;
                    user.ShopRefreshes++;
                    user.ShopRefreshed = DateTime.Now;
                    user.ClanShopBought.Clear();
                    return _ClanShopRows(user);
                case 231: // shop list
                    return _ClanShopRows(user);
                case 999: // donation: usn, type
                    int type = int.TryParse(args[2], out int t) && t >= 0 && t < DonationGold.Length ? t : 0;
                    if (user.Gold < DonationGold[type])
                        return _Error(ErrLackGold);
                    user.Gold -= DonationGold[type];
                    return _AddAid(user, DonationAid[type]);
            }
            return _Error(ErrNoData);
        }

        object _ClanShopRows(WebUser user)
        {
            return _Ok(ClanShop.Select(r => new Dictionary<string, object>
            {
                { "itemid", r.Id }, { "effect", r.Count }, { "buy_count", user.ClanShopBought.TryGetValue(r.Id, out int b) ? b : 0 },
                { "price", r.Price }, { "buy_limit", r.Limit },
            }).ToArray());
        }

        object _AddAid(WebUser user, int points)
        {
            user.AidDaily += points;
            user.AidWeekly += points;
            user.AidSeason += points;
            WebClan clan = _ClanOf(user.Usn);
            return _Ok(new Dictionary<string, object>
            {
                { "clan_aid_point_weekly", _ClanAid(clan, false) }, { "clan_aid_point_season", _ClanAid(clan, true) },
                { "aid_point_daily", user.AidDaily }, { "aid_point_weekly", user.AidWeekly }, { "aid_point_season", user.AidSeason },
                { "clan_coin", user.ClanCoin },
            });
        }

        // The protocols that send the clan id (or, for 220 a usn list, for 227 the ranking type) second,
        // the acting player's usn after it.
        object _ClanIdProtocol(int protocol, List<string> args)
        {
            long Arg(int i) => args.Count > i && long.TryParse(args[i], out long v) ? v : 0;
            if (protocol == 220) // member details: usn list
            {
                return _Rows(_UsnList(args).Where(_users.ContainsKey).Select(usn => new Dictionary<string, object>
                {
                    { "usn", usn }, { "vip_level", 0 }, { "itemcode", (_users[usn].Characters.Find(c => c.Isn == _users[usn].CharacterIsn) ?? _users[usn].Characters[0]).ItemCode }, { "fire_point", 0 }, { "defence_point", 0 },
                }));
            }
            if (protocol == 227) // ranking: type 1/3 weekly, 2/4 season
            {
                bool season = Arg(1) % 2 == 0;
                return _Rows(Clans.OrderByDescending(c => _ClanAid(c, season)).Select((c, i) => _ClanRow(c, i + 1)));
            }
            WebClan clan = Clans.Find(c => c.Id == Arg(1));
            if (clan == null)
            {
                return _Error(ErrClanNotFound);
            }
            switch (protocol)
            {
                case 207: // member list
                    return _Rows(clan.Members.Select(usn => _MemberRow(clan, usn)));
                case 212: // notices
                    return _Rows(clan.Notices.Select(n => new Dictionary<string, object>
                    {
                        { "nick", n.Nick }, { "mgrade", n.Grade }, { "message", n.Message }, { "regdate", n.Date.ToString(ClanDateFormat) },
                    }));
                case 213: // history
                    return _Rows(clan.History.Select(h => new Dictionary<string, object>
                    {
                        { "nick", h.Nick }, { "i_type", h.Event }, { "regdate", h.Date.ToString(ClanDateFormat) },
                    }));
                case 214: // join requests
                    return _Rows(clan.JoinRequests.Select(usn => _MemberRow(clan, usn)));
                case 228: // my clan's ranking: type
                    bool season = Arg(2) % 2 == 0;
                    return _Ok(new Dictionary<string, object>
                    {
                        { "crank", Clans.Count(c => _ClanAid(c, season) > _ClanAid(clan, season)) + 1 },
                        { "cexp", _ClanAid(clan, false) }, { "tier_point", _ClanAid(clan, true) },
                    });
            }
            // The rest are acts of a member: 208 sends the target before the actor.
            long actor = Arg(protocol == 208 ? 3 : 2), target = Arg(protocol == 208 ? 2 : 3);
            if (!clan.Members.Contains(actor) || !_users.TryGetValue(actor, out WebUser user))
            {
                return _Error(ErrClanNotMember);
            }
            user.StartClanDay();
            int grade = _Grade(clan, user.Nick);
            bool master = grade == 2, admin = grade >= 3;
            switch (protocol)
            {
                case 217: // disband
                    if (!master)
                        return _Error(ErrClanNotMaster);
                    if (clan.Members.Count > 1)
                        return _Error(ErrClanMembersLeft);
                    Clans.Remove(clan);
                    break;
                case 218: // leave
                    if (master)
                        return _Error(ErrClanMasterLeave);
                    clan.Members.Remove(actor);
                    _ClearAdmin(clan, user.Nick);
                    _AddHistory(clan, actor, 3);
                    break;
                case 226: // attendance: once a day, 100 aid points
                    if (user.ClanAttended.Date == DateTime.Today)
                        return _Error(ErrClanOverDailyAid);
                    user.ClanAttended = DateTime.Now;
                    return _AddAid(user, 100);
                case 211: // board notice: usn, text
                    if (!master && !admin)
                        return _Error(ErrClanNotMasterOrAdmin);
                    clan.Notices.Add((user.Nick, grade, args[3], DateTime.Now));
                    break;
                case 223: // main notice: usn, text
                case 222: // setting: usn, type (1 mark, 2 join rank, 4 description, 5 join type), value
                    if (!master)
                        return _Error(ErrClanNotMaster);
                    string value = args[protocol == 223 ? 3 : 4];
                    switch (protocol == 223 ? 0 : Arg(3))
                    {
                        case 0: clan.Notice = value; break;
                        case 1: clan.Mark = value; break;
                        case 2: clan.JoinLimit = (int)Arg(4); break;
                        case 4: clan.Description = value; break;
                        case 5: clan.JoinType = (int)Arg(4); break;
                    }
                    break;
                default: // 208-210, 215, 216: acts of the master or an admin on another player
                    if (!master && !(admin && protocol != 208))
                        return _Error(ErrClanNotMasterOrAdmin);
                    string nick = _Nick(target);
                    if (protocol == 215 || protocol == 216)
                    {
                        if (!clan.JoinRequests.Contains(target))
                            return _Error(ErrClanNoJoinReq);
                        if (protocol == 215 && _ClanOf(target) != null)
                            return _Error(ErrClanMyClanExist);
                        if (protocol == 215 && clan.Members.Count >= ClanMaxMembers)
                            return _Error(ErrClanFull);
                        clan.JoinRequests.Remove(target);
                        if (protocol == 215)
                        {
                            Clans.ForEach(c => c.JoinRequests.Remove(target));
                            clan.Members.Add(target);
                            if (_users.TryGetValue(target, out WebUser joiner))
                                joiner.ClanJoined = DateTime.Now;
                            _AddHistory(clan, target, 2);
                        }
                        break;
                    }
                    if (protocol == 209 && target == 0) // an admin slot (1-3) given back
                    {
                        _AddHistory(clan, actor, 5 + (int)Arg(4));
                        clan.Admins[Arg(4) - 1] = string.Empty;
                        break;
                    }
                    if (!clan.Members.Contains(target))
                        return _Error(ErrClanNotMember);
                    if (nick == clan.Master)
                        return _Error(ErrClanNotMasterOrAdmin);
                    _ClearAdmin(clan, nick);
                    if (protocol == 208)
                    {
                        clan.Master = nick;
                        _AddHistory(clan, target, 0);
                    }
                    else if (protocol == 209)
                    {
                        clan.Admins[Arg(4) - 1] = nick;
                        _AddHistory(clan, target, 5 + (int)Arg(4));
                    }
                    else
                    {
                        clan.Members.Remove(target);
                        _AddHistory(clan, target, 4);
                    }
                    break;
            }
            return _Ok(new Dictionary<string, object> { { "clanid", clan.Id } });
        }
    }
}
