// Part of the web server stand-in: a player's own clan values (coin, aid points, attendance, the clan
// shop), as PROTOCOL_CLAN_MYCLAN_NAME (219) and the clan activity protocols read and change them.
using System;
using System.Collections.Generic;

namespace GameServer.Web
{
    public sealed partial class WebUser
    {
        public long ClanCoin { get; set; }
        public int AidDaily { get; set; }
        public int AidWeekly { get; set; }
        public int AidSeason { get; set; }
        // Aid point rewards taken today (aid_give_cnt).
        public int AidRewards { get; set; }
        public DateTime ClanAttended { get; set; }
        public DateTime ClanJoined { get; set; }
        public int ShopRefreshes { get; set; }
        public DateTime ShopRefreshed { get; set; }
        // Clan shop items bought since the last refresh, by item id.
        public Dictionary<int, int> ClanShopBought { get; } = new Dictionary<int, int>();
        DateTime _clanDay;

        // A new day starts the daily aid points, their rewards and the shop refreshes over.
        public void StartClanDay()
        {
            if (_clanDay != DateTime.Today)
            {
                _clanDay = DateTime.Today;
                AidDaily = AidRewards = ShopRefreshes = 0;
            }
        }
    }
}
