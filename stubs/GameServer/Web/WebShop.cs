// Part of the web server stand-in: the shop's ten-box draws (90), packages and their dated
// rewards (98, 112, 118), store receipts (104, 106), coupons (122), the VIP reward (119), the
// package, selection and cartridge mails (128-130) and Kakao invites and their rewards (133, 134).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        // The single box each ten-box bundle opens ten times, as the shipped dfItemInfo rows.
        static readonly Dictionary<string, string> TenBoxTable = new Dictionary<string, string>
        {
            { "FP05503", "FP05501" },
            { "FP05504", "FP05502" },
            { "FP05508", "FP05507" },
        };

        // What each package holds, as the shipped dfItemPackageInfo rows.
        public static readonly Dictionary<string, (string ItemCode, int Count)[]> PackageTable = new Dictionary<string, (string, int)[]>
        {
            { "FT05510", new[] { ("CZ00002", 1), ("RR05551", 3) } },
            { "FT05511", new[] { ("AR00502", 1), ("KZ200001", 5) } },
            { "FT05509", new[] { ("FZ020001", 3), ("TK00031", 2) } },
        };

        // The monthly jewel package: its days and the jewels it gives once a day; and the free
        // jewels given once a day to everyone.
        public const string MonthJewelCode = "FF009998";
        public const int MonthJewelDays = 30;
        public const int MonthJewelDaily = 100;
        public const int FreeJewels = 5;

        const int ErrVerifyFailedReceipt = -501;
        const int ErrDuplicateReceipt = -502;

        // The orders the stores were paid for (Google order ids, App Store transaction ids), each
        // with its product id. The billing stand-ins pay nothing; only a test adds here.
        public Dictionary<string, string> PaidOrders { get; } = new Dictionary<string, string>();
        readonly HashSet<string> _grantedOrders = new HashSet<string>();

        // Takes the row's price in gold, jewels or friend points (F, whose shortage answers the
        // cash error, the client's nearest); returns the error of a shortage, or 0.
        static int _Pay(WebUser user, StoreRow row, int count = 1)
        {
            int price = row.Price * count;
            if (price > (row.SellType == "G" ? user.Gold : row.SellType == "F" ? user.FriendPoint : user.Jewel))
            {
                return row.SellType == "G" ? ErrLackGold : row.SellType == "F" ? ErrLackCash : ErrLackJewel;
            }
            if (row.SellType == "G")
            {
                user.Gold -= price;
            }
            else if (row.SellType == "F")
            {
                user.FriendPoint -= price;
            }
            else
            {
                user.Jewel -= price;
            }
            return 0;
        }

        // args: usn, area, box item id, select area. The bundle is paid as the store sells it and
        // its ten boxes are opened at once.
        object _BuyTenBoxes(WebUser user, int itemId)
        {
            StoreRow row = StoreTable.FirstOrDefault(r => ItemId(r.ItemCode) == itemId && r.SellType != "C");
            if (row == null || !TenBoxTable.ContainsKey(row.ItemCode))
            {
                return _Error(ErrNoData);
            }
            int error = _Pay(user, row);
            if (error != 0)
            {
                return _Error(error);
            }
            return _Ok(Enumerable.Range(0, 10).Select(i => _OpenBox(user, TenBoxTable[row.ItemCode])).ToArray());
        }

        // args: usn, package item id, count. A package sold for gold or jewels gives what it holds.
        object _BuyPackage(WebUser user, int itemId, int effect)
        {
            StoreRow row = StoreTable.FirstOrDefault(r => ItemId(r.ItemCode) == itemId && r.Count == effect && r.SellType != "C");
            if (row == null || !PackageTable.ContainsKey(row.ItemCode))
            {
                return _Error(ErrNoData);
            }
            int error = _Pay(user, row);
            if (error != 0)
            {
                return _Error(error);
            }
            return _Ok(_OpenPackage(user, row.ItemCode, 1));
        }

        Dictionary<string, object>[] _OpenPackage(WebUser user, string packageCode, int count)
        {
            return PackageTable[packageCode].Select(p => _NewItemRow(user.Grant(p.ItemCode, p.Count * count), p.Count * count)).ToArray();
        }

        // args: usn, product item id, count, then the order id (104: purchase json, signature,
        // payload, order id; 106: "post", tid, transaction id). A paid order gives its product
        // once; the monthly package runs from now.
        object _VerifyReceipt(WebUser user, int itemId, string order)
        {
            StoreRow row = StoreTable.FirstOrDefault(r => ItemId(r.ItemCode) == itemId && r.SellType == "C");
            string product;
            if (row == null || !PaidOrders.TryGetValue(order, out product) || product != row.ProductId)
            {
                return _Error(ErrVerifyFailedReceipt);
            }
            if (!_grantedOrders.Add(order))
            {
                return _Error(ErrDuplicateReceipt);
            }
            WebUser.Owned item = user.Grant(row.ItemCode, row.Count);
            if (row.ItemCode == MonthJewelCode)
            {
                item.Count = 1;
                item.Start = DateTime.Now;
                item.End = DateTime.Now.AddDays(MonthJewelDays);
            }
            return _Ok(_NewItemRow(item, row.Count));
        }

        // The monthly package's jewels, once a day while it runs (use_cnt 0 and today's start
        // once taken, as the client reads it).
        object _RewardDateItem(WebUser user)
        {
            WebUser.Owned item = user.Items.Find(i => i.ItemCode == MonthJewelCode);
            if (item == null || item.End < DateTime.Now || (item.Start.Date == DateTime.Today && item.Count <= 0))
            {
                return _Error(ErrNoData);
            }
            item.Start = DateTime.Now;
            item.Count = 0;
            user.Jewel += MonthJewelDaily;
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "jewel", user.Jewel } });
        }

        // The free jewels, once a day.
        object _FreeGetItem(WebUser user)
        {
            if (user.FreeGiveDate.Date == DateTime.Today)
            {
                return _Error(ErrNoData);
            }
            user.FreeGiveDate = DateTime.Now;
            user.Jewel += FreeJewels;
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "jewel", user.Jewel } });
        }
    
        const int ErrUnknownCoupon = -240;
        const int ErrUsedCoupon = -241;

        // The coupon codes handed out, each with the item it mails; each player uses one once.
        public Dictionary<string, (string ItemCode, int Count)> Coupons { get; } = new Dictionary<string, (string, int)>
        {
            { "WELCOME", ("FP05501", 3) },
        };

        // args: usn, coupon code. The reward goes to the mailbox; the answer's msg says so.
        object _RewardCoupon(WebUser user, string code)
        {
            (string ItemCode, int Count) reward;
            if (!Coupons.TryGetValue(code, out reward))
            {
                return _Error(ErrUnknownCoupon);
            }
            if (!user.UsedCoupons.Add(code))
            {
                return _Error(ErrUsedCoupon);
            }
            user.AddMail(reward.ItemCode, reward.Count);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "msg", "Coupon " + code + ": the reward is in your mailbox." } });
        }

        // What each VIP level gives a day, as the shipped dfVIPInfo rows: gold and VIP tickets.
        public static readonly (int Gold, int Tickets)[] VipTable = { (0, 0), (1000, 1), (2000, 2), (5000, 3) };
        public const string VipTicketCode = "FV06101";

        // The VIP level's daily gift, once a day; VIP 0 has none.
        object _RewardVip(WebUser user)
        {
            if (user.VipLevel <= 0 || user.VipRewardDate.Date == DateTime.Today)
            {
                return _Error(ErrNoData);
            }
            (int gold, int tickets) = VipTable[Math.Min(user.VipLevel, VipTable.Length - 1)];
            user.VipRewardDate = DateTime.Now;
            user.Gold += gold;
            user.Grant(VipTicketCode, tickets);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "gold", user.Gold } });
        }
    
        // The weapons each selection mail offers, as the shipped dfWeaponSelectTable rows.
        public static readonly Dictionary<string, string[]> SelectTable = new Dictionary<string, string[]>
        {
            { "FU05601", new[] { "AR00502", "AS01101" } },
        };

        // args: usn, mail seq. A mailed package gives what it holds.
        object _GetPostPackage(WebUser user, long seq)
        {
            WebMail mail = user.Mails.Find(m => m.Seq == seq);
            if (mail == null || !PackageTable.ContainsKey(mail.ItemCode))
            {
                return _Error(ErrNoData);
            }
            user.Mails.Remove(mail);
            return _Ok(_OpenPackage(user, mail.ItemCode, mail.Count));
        }

        // args: usn, mail seq, chosen item id, use time. A selection mail gives the weapon chosen
        // from those it offers.
        object _MailItemSelect(WebUser user, long seq, int itemId)
        {
            WebMail mail = user.Mails.Find(m => m.Seq == seq);
            string[] offered;
            string chosen = mail != null && SelectTable.TryGetValue(mail.ItemCode, out offered)
                ? offered.FirstOrDefault(code => ItemId(code) == itemId) : null;
            if (chosen == null)
            {
                return _Error(ErrNoData);
            }
            user.Mails.Remove(mail);
            return _Ok(_NewItemRow(user.Grant(chosen, mail.Count), mail.Count));
        }

        // args: usn, mail seq, item id. A mailed cartridge box (RR) is taken out into the items.
        object _MailGetCartridges(WebUser user, long seq, int itemId)
        {
            WebMail mail = user.Mails.Find(m => m.Seq == seq);
            if (mail == null || !mail.ItemCode.StartsWith("RR") || ItemId(mail.ItemCode) != itemId)
            {
                return _Error(ErrNoData);
            }
            user.Mails.Remove(mail);
            return _Ok(_NewItemRow(user.Grant(mail.ItemCode, mail.Count), mail.Count));
        }
    
        // The invite reward tiers, as the shipped dfInviteMission rows: invites needed and rewards.
        public static readonly (int Invites, (string ItemCode, int Count)[] Rewards)[] InviteTable =
        {
            (1, new[] { ("FP05501", 1) }),
            (5, new[] { ("FP05502", 1), ("RR05551", 2) }),
        };

        // args: usn, friend uuid. Each friend counts once.
        object _KakaoAddInvite(WebUser user, string uuid)
        {
            if (uuid.Length == 0 || !user.KakaoInvites.Add(uuid))
            {
                return _Error(ErrNoData);
            }
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "kakao_invite", user.KakaoInvites.Count } });
        }

        // args: usn, tier. Tiers are claimed in order, each once its invites are reached; the
        // rewards go to the items.
        object _KakaoRewardInvite(WebUser user, int tier)
        {
            if (tier != user.KakaoInviteReward + 1 || tier > InviteTable.Length || user.KakaoInvites.Count < InviteTable[tier - 1].Invites)
            {
                return _Error(ErrNoData);
            }
            user.KakaoInviteReward = tier;
            return _Ok(InviteTable[tier - 1].Rewards.Select(r => _NewItemRow(user.Grant(r.ItemCode, r.Count), r.Count)).ToArray());
        }
    }
}
