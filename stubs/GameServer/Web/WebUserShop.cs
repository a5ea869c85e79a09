// Part of the web server stand-in: the player's shop state — the last free jewel gift (112),
// the coupons used (122), the VIP level and the day of its last reward (119) and the Kakao invites (133, 134).
using System;
using System.Collections.Generic;

namespace GameServer.Web
{
    public sealed partial class WebUser
    {
        public DateTime FreeGiveDate { get; set; }
        public HashSet<string> UsedCoupons { get; } = new HashSet<string>();
        public int VipLevel { get; set; }
        public DateTime VipRewardDate { get; set; }
        // The friends invited (by Kakao uuid) and the last invite reward tier claimed.
        public HashSet<string> KakaoInvites { get; } = new HashSet<string>();
        public int KakaoInviteReward { get; set; }
    }
}
