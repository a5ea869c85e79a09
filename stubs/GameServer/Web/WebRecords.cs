// Part of the web server stand-in: the player's records that missions, attendance, mail and the
// shop change — mission progress and rewards (44-46), event missions (321-324), weapon-record
// missions (331-333), the attendance calendars (42-43, 114-115), the mailbox (35, 36, 53), the store list and purchases (93, 6, 123)
// and the dispatch slots (301-303).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        // The normal missions handed out, as the shipped dfQuestInfo rows: number, clear condition
        // (the key SAVE_MISSION sends, the row's strClearCondition), goal and reward.
        public static readonly MissionRow[] MissionTable =
        {
            new MissionRow(1, "IngamePlay", 3, "RR05551", 1),
            new MissionRow(2, "KillCount", 10, "FP05501", 1),
            new MissionRow(3, "Victory", 5, "RR05552", 1),
            new MissionRow(4, "DailyClear", 1, "RR05551", 2),
            new MissionRow(5, "DailyClear", 1, "FP05501", 2),
            new MissionRow(6, "Daily_Count", 1, "FP05501", 1),
            new MissionRow(7, "WeaponCollect", 1, "RR05552", 1),
            new MissionRow(8, "Weapone_Upgrade", 3, "FP05501", 1),
            new MissionRow(9, "CharacterUpgrade", 1, "RR05551", 1),
        };

        // The running event missions, as the shipped dfEventMissionInfo rows (keyed event * 100 +
        // mission): event, mission, goal and reward.
        public static readonly KeyedMissionRow[] EventMissionTable =
        {
            new KeyedMissionRow(1, 1, 5, "FP05501", 1),
            new KeyedMissionRow(1, 2, 20, "FP05501", 2),
        };

        // The event list names no user; every event runs from yesterday for 30 days.
        object _EventMissionList()
        {
            string start = DateTime.Now.Date.AddDays(-1).ToString("yyyyMMddHHmmss");
            string end = DateTime.Now.Date.AddDays(30).ToString("yyyyMMddHHmmss");
            return _Ok(EventMissionTable.Select(e => new Dictionary<string, object>
            {
                { "event_idx", e.Group }, { "mission_idx", e.Mission }, { "clear_count", e.Goal },
                { "start_date", start }, { "end_date", end },
            }).ToArray());
        }

        object _EventMissionInfo(WebUser user)
        {
            return _Ok(EventMissionTable.Select(e =>
            {
                int value;
                user.EventMissions.TryGetValue(e.Key, out value);
                string rewarded = user.RewardedEventMissions.Contains(e.Key) ? "Y" : "N";
                return new Dictionary<string, object>
                {
                    { "usn", user.Usn }, { "event_idx", e.Group }, { "mission_idx", e.Mission }, { "mission_value", value },
                    { "give_item_f", rewarded }, { "mission_end_f", rewarded },
                };
            }).ToArray());
        }

        // args: usn, event, mission, count to add (up to the goal).
        object _SaveEventMission(WebUser user, int eventNo, int missionNo, int count)
        {
            KeyedMissionRow row = EventMissionTable.FirstOrDefault(e => e.Group == eventNo && e.Mission == missionNo);
            if (row == null || user.RewardedEventMissions.Contains(row.Key))
            {
                return _Error(ErrNoData);
            }
            int value;
            user.EventMissions.TryGetValue(row.Key, out value);
            user.EventMissions[row.Key] = Math.Min(row.Goal, value + count);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        // An event mission at its goal sends its reward to the mailbox, once.
        object _RewardEventMission(WebUser user, int eventNo, int missionNo)
        {
            KeyedMissionRow row = EventMissionTable.FirstOrDefault(e => e.Group == eventNo && e.Mission == missionNo);
            int value;
            if (row == null || !user.EventMissions.TryGetValue(row.Key, out value) || value < row.Goal
                || !user.RewardedEventMissions.Add(row.Key))
            {
                return _Error(ErrNoData);
            }
            user.AddMail(row.RewardCode, row.RewardCount);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        // The weapon-record missions, as the shipped dfGunRecordMissionInfo rows: record row, mission
        // number, goal and reward.
        public static readonly KeyedMissionRow[] GunMissionTable =
        {
            new KeyedMissionRow(1, 1, 50, "RR05551", 1),
            new KeyedMissionRow(2, 1, 20, "RR05551", 1),
        };

        object _GunMissionInfo(WebUser user)
        {
            return _Ok(GunMissionTable.Select(g =>
            {
                int count;
                user.GunMissions.TryGetValue(g.Key, out count);
                return new Dictionary<string, object>
                {
                    { "usn", user.Usn }, { "related_index", g.Group }, { "mission_num", g.Mission }, { "clear_count", count },
                    { "clear_f", count >= g.Goal ? "Y" : "N" }, { "end_f", user.RewardedGunMissions.Contains(g.Key) ? "Y" : "N" },
                };
            }).ToArray());
        }

        // args: usn, record row, mission, count to add (up to the goal).
        object _SaveGunMission(WebUser user, int related, int missionNo, int count)
        {
            KeyedMissionRow row = GunMissionTable.FirstOrDefault(g => g.Group == related && g.Mission == missionNo);
            if (row == null || user.RewardedGunMissions.Contains(row.Key))
            {
                return _Error(ErrNoData);
            }
            int now;
            user.GunMissions.TryGetValue(row.Key, out now);
            user.GunMissions[row.Key] = Math.Min(row.Goal, now + count);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        // A weapon-record mission at its goal gives its reward once, into the item inventory.
        object _RewardGunMission(WebUser user, int related, int missionNo)
        {
            KeyedMissionRow row = GunMissionTable.FirstOrDefault(g => g.Group == related && g.Mission == missionNo);
            int count;
            if (row == null || !user.GunMissions.TryGetValue(row.Key, out count) || count < row.Goal
                || !user.RewardedGunMissions.Add(row.Key))
            {
                return _Error(ErrNoData);
            }
            WebUser.Owned item = user.Grant(row.RewardCode, row.RewardCount);
            return _Ok(new Dictionary<string, object>
            {
                { "usn", user.Usn }, { "isn", item.Isn }, { "vitemcode", row.RewardCode }, { "vitemtype", "N" },
                { "vgive_count", row.RewardCount },
            });
        }

        // The attendance calendar: its length and each day's reward.
        public const int AttendanceDays = 7;
        public const string AttendanceRewardCode = "FP05501";

        object _LoadMissions(WebUser user)
        {
            return _Ok(MissionTable.Select(m =>
            {
                int count;
                user.Missions.TryGetValue(m.No, out count);
                string rewarded = user.RewardedMissions.Contains(m.No) ? "Y" : "N";
                return new Dictionary<string, object>
                {
                    { "usn", user.Usn }, { "mission_no", m.No }, { "clear_count", count },
                    { "clear_f", count >= m.Goal ? "Y" : "N" }, { "give_item_f", rewarded }, { "end_f", rewarded },
                    { "view_f", "Y" },
                };
            }).ToArray());
        }

        // clearValue is "condition,count,condition,count,": each count moves every unrewarded
        // mission of that condition, up to its goal.
        object _SaveMissions(WebUser user, string clearValue)
        {
            string[] parts = clearValue.Split(',', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                if (!int.TryParse(parts[i + 1], out int count))
                {
                    continue;
                }
                foreach (MissionRow m in MissionTable.Where(m => m.Condition == parts[i] && !user.RewardedMissions.Contains(m.No)))
                {
                    int now;
                    user.Missions.TryGetValue(m.No, out now);
                    user.Missions[m.No] = Math.Min(m.Goal, now + count);
                }
            }
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        // A mission at its goal gives its reward once, into the item inventory.
        object _RewardMission(WebUser user, int missionNo)
        {
            MissionRow mission = MissionTable.FirstOrDefault(m => m.No == missionNo);
            int count;
            if (mission == null || !user.Missions.TryGetValue(missionNo, out count) || count < mission.Goal
                || !user.RewardedMissions.Add(missionNo))
            {
                return _Error(ErrData);
            }
            WebUser.Owned item = user.Grant(mission.RewardCode, mission.RewardCount);
            return _Ok(new Dictionary<string, object>
            {
                { "usn", user.Usn }, { "isn", item.Isn }, { "vitemcode", mission.RewardCode }, { "vgive_count", mission.RewardCount },
            });
        }

        // The first request of a day attends the next calendar day; after the last day the
        // calendar starts again.
        object _AttendanceInfo(WebCalendar calendar)
        {
            DateTime today = DateTime.Now.Date;
            if (calendar.Last != today)
            {
                calendar.Last = today;
                if (calendar.Day >= AttendanceDays)
                {
                    calendar.Day = 0;
                    calendar.Claimed = 0;
                }
                calendar.Day++;
            }
            string start = today.AddDays(1 - calendar.Day).ToString("yyyyMMddHHmmss");
            string end = today.AddDays(1 + AttendanceDays - calendar.Day).ToString("yyyyMMddHHmmss");
            return _Ok(Enumerable.Range(1, AttendanceDays).Select(day => new Dictionary<string, object>
            {
                { "attendance_count", day }, { "attended", day <= calendar.Day ? 1 : 0 }, { "user_level", 1 },
                { "give_itemcode", AttendanceRewardCode }, { "give_count", 1 },
                { "end_f", day <= calendar.Claimed ? "Y" : "N" }, { "startdate", start }, { "enddate", end },
            }).ToArray());
        }

        // Only today's attended day can be claimed, once.
        object _AttendanceReward(WebUser user, WebCalendar calendar, int day)
        {
            if (day != calendar.Day || day <= calendar.Claimed)
            {
                return _Error(ErrNoData);
            }
            calendar.Claimed = day;
            user.Grant(AttendanceRewardCode, 1);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        // The store list, as the shipped dfShopInfo rows: item code, count (the row's effect), sell
        // type (G gold, J jewels, C paid product, F friend points) and price.
        public static readonly StoreRow[] StoreTable =
        {
            new StoreRow("AR00501", 1, "G", 1000, ""),
            new StoreRow("AR00502", 1, "J", 200, ""),
            new StoreRow("AS01101", 1, "G", 2500, ""),
            new StoreRow("CZ00002", 1, "J", 300, ""),
            new StoreRow("FP05501", 1, "G", 500, ""),
            new StoreRow("FP05502", 1, "J", 100, ""),
            new StoreRow("FP05507", 1, "F", 20, ""),
            new StoreRow("FP05508", 1, "F", 180, ""),
            new StoreRow("RR05552", 1, "C", 1100, "jewel_pouch"),
            new StoreRow("FZ010001", 1, "J", 50, ""),
            new StoreRow("FP05503", 1, "G", 4500, ""),
            new StoreRow("FP05504", 1, "J", 900, ""),
            new StoreRow("FF009998", 1, "C", 33000, "month_jewel"),
            new StoreRow("FT05509", 1, "J", 50, ""),
            new StoreRow("FR06121", 1, "J", 100, ""),
            new StoreRow("FR06122", 1, "J", 100, ""),
            new StoreRow("FZ020001", 1, "G", 400, ""),
            new StoreRow("FT05510", 1, "C", 1200, "pack_starter"),
            new StoreRow("FT05511", 1, "C", 3300, "pack_weapon"),
        };

        // The client's code of the Android store (GLOBAL.MARKET.MARKET_CODE_ANDROID).
        const int AndroidMarketCode = 12;
        const int ErrLackGold = -55;
        const int ErrLackJewel = -54;
        const int ErrLackCash = -53;

        object _ReadMailList(WebUser user)
        {
            return _Ok(user.Mails.Select(m => new Dictionary<string, object>
            {
                { "usn", user.Usn }, { "seq", m.Seq }, { "give_itemid", ItemId(m.ItemCode) }, { "give_count", m.Count },
                { "regdate", m.Date.ToString("yyyyMMddHHmmss") }, { "view_f", "N" },
            }).ToArray());
        }

        // args: receiver usn, sender usn, nick, title, message, item id, gm flag, count; the item id
        // must be one the sender owns or the store sells.
        object _SendMail(WebUser receiver, List<string> args)
        {
            WebUser sender;
            int itemId, count;
            if (!long.TryParse(args[2], out long from) || !_users.TryGetValue(from, out sender)
                || !int.TryParse(args[6], out itemId) || !int.TryParse(args[8], out count))
            {
                return _Error(ErrNoData);
            }
            string itemCode = sender.Items.Concat(sender.Weapons).Select(i => i.ItemCode).Concat(StoreTable.Select(r => r.ItemCode))
                .FirstOrDefault(code => ItemId(code) == itemId);
            if (itemCode == null)
            {
                return _Error(ErrNoData);
            }
            receiver.AddMail(itemCode, count);
            return _Ok(new Dictionary<string, object> { { "usn", receiver.Usn } });
        }

        // The friend-point mail (a friend's medal): each one worth 20 points.
        public const string FriendPointCode = "FM05851";
        public const int FriendPointWorth = 20;

        // Takes a mail's item out into the player's records; friend-point mails into the points.
        object _GetMailResult(WebUser user, long seq)
        {
            WebMail mail = user.Mails.Find(m => m.Seq == seq);
            if (mail == null)
            {
                return _Error(ErrNoData);
            }
            user.Mails.Remove(mail);
            if (mail.ItemCode == FriendPointCode)
            {
                user.FriendPoint += FriendPointWorth * mail.Count;
                return _Ok(_NewItemRow(new WebUser.Owned(mail.Seq, mail.ItemCode, mail.Count), mail.Count));
            }
            return _Ok(_NewItemRow(user.Grant(mail.ItemCode, mail.Count), mail.Count));
        }

        // The store list; the request names no user.
        object _StoreList()
        {
            return _Ok(StoreTable.Select(r => new Dictionary<string, object>
            {
                { "itemid", ItemId(r.ItemCode) }, { "effect", r.Count }, { "price", r.Price }, { "selltype", r.SellType },
                { "market_code", r.SellType == "C" ? AndroidMarketCode : 0 }, { "market_product_id", r.ProductId }, { "discount_rate", 0 },
            }).ToArray());
        }

        // args: usn, item id, count of store rows. Paid products are not sold here (billing).
        object _BuyItem(WebUser user, int itemId, int count)
        {
            StoreRow row = StoreTable.FirstOrDefault(r => ItemId(r.ItemCode) == itemId && r.SellType != "C");
            if (row == null || count <= 0)
            {
                return _Error(ErrNoData);
            }
            int error = _Pay(user, row, count);
            if (error != 0)
            {
                return _Error(error);
            }
            int bought;
            user.Bought.TryGetValue(itemId, out bought);
            user.Bought[itemId] = bought + count;
            return _Ok(_NewItemRow(user.Grant(row.ItemCode, row.Count * count), row.Count * count));
        }

        object _DailyBuyInfo(WebUser user)
        {
            string today = DateTime.Now.ToString("yyyyMMddHHmmss");
            return _Ok(user.Bought.Select(b => new Dictionary<string, object>
            {
                { "itemid", b.Key }, { "buy_count", b.Value }, { "buy_date", today },
            }).ToArray());
        }

        // Minutes each dispatch map takes, as the shipped dfSendTroopInfo rows' iTimeCost.
        static readonly Dictionary<int, int> TroopMapMinutes = new Dictionary<int, int> { { 1, 30 }, { 2, 60 }, { 3, 120 } };

        object _TroopList(WebUser user)
        {
            return _Ok(user.Troops.Select((t, slot) => new Dictionary<string, object>
            {
                { "usn", user.Usn }, { "slot_no", slot + 1 }, { "map_no", t.Map }, { "c_isn", t.CharacterIsn }, { "g_isn", t.WeaponIsn },
                { "end_date", t.Map > 0 ? t.End.ToString("yyyyMMddHHmmss") : string.Empty },
            }).ToArray());
        }

        // args: usn, slot, map, character isn, weapon isn; the slot must be empty.
        object _SendTroop(WebUser user, List<string> args)
        {
            int slot = int.Parse(args[2]) - 1, map = int.Parse(args[3]);
            int minutes;
            if (slot < 0 || slot >= user.Troops.Length || user.Troops[slot].Map > 0 || !TroopMapMinutes.TryGetValue(map, out minutes))
            {
                return _Error(ErrNoData);
            }
            WebTroop troop = user.Troops[slot];
            troop.Map = map;
            troop.CharacterIsn = long.Parse(args[4]);
            troop.WeaponIsn = long.Parse(args[5]);
            troop.End = DateTime.Now.AddMinutes(minutes);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn } });
        }

        // args: usn, slot, map, character isn, weapon isn, reward item id, pass flag. A finished
        // dispatch (or one passed with "Y", paid in jewels) gives one reward item and empties the slot.
        object _RewardTroop(WebUser user, List<string> args)
        {
            int slot = int.Parse(args[2]) - 1, itemId = int.Parse(args[6]);
            WebTroop troop = slot >= 0 && slot < user.Troops.Length ? user.Troops[slot] : null;
            string itemCode = StoreTable.Select(r => r.ItemCode).FirstOrDefault(code => ItemId(code) == itemId);
            if (troop == null || troop.Map == 0 || itemCode == null || (troop.End > DateTime.Now && args[7] != "Y"))
            {
                return _Error(ErrNoData);
            }
            // Passing costs 0.3 jewels a minute left, rounded up.
            int pass = troop.End > DateTime.Now ? (int)Math.Ceiling((troop.End - DateTime.Now).TotalMinutes * 0.3) : 0;
            if (user.Jewel < pass)
            {
                return _Error(ErrLackJewel);
            }
            user.Jewel -= pass;
            user.Troops[slot] = new WebTroop();
            user.Grant(itemCode, 1);
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "itemid", itemId }, { "give_count", 1 } });
        }

        // The row NewItemInfo reads: the entry given, its type letter and the count given.
        static Dictionary<string, object> _NewItemRow(WebUser.Owned item, int count)
        {
            return new Dictionary<string, object>
            {
                { "isn", item.Isn }, { "itemcode", item.ItemCode }, { "itemtype", ItemType(item.ItemCode) },
                { "use_cnt", count }, { "cgrade", 1 },
            };
        }

        // The factory index in an item code: FP05501 is 5501.
        static int ItemId(string itemCode)
        {
            return int.Parse(itemCode.Substring(2));
        }

        // The item type letter of dfItemInfo: the code's first letter, F for the RR money items.
        static string ItemType(string itemCode)
        {
            return itemCode.StartsWith("RR") ? "F" : itemCode.Substring(0, 1);
        }

        public sealed record MissionRow(int No, string Condition, int Goal, string RewardCode, int RewardCount);

        public sealed record KeyedMissionRow(int Group, int Mission, int Goal, string RewardCode, int RewardCount)
        {
            public int Key { get { return Group * 100 + Mission; } }
        }

        public sealed record StoreRow(string ItemCode, int Count, string SellType, int Price, string ProductId);
    }

    public sealed record WebMail(long Seq, string ItemCode, int Count, DateTime Date);

    public sealed class WebCalendar
    {
        // The last day attended, the last day claimed, and the date of the last attendance.
        public int Day { get; set; }
        public int Claimed { get; set; }
        public DateTime Last { get; set; }
    }

    public sealed class WebTroop
    {
        public int Map { get; set; }
        public long CharacterIsn { get; set; }
        public long WeaponIsn { get; set; }
        public DateTime End { get; set; }
    }
}
