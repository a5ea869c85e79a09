// Part of the web server stand-in: one player's state, as the web protocols read and change it.
using System;
using System.Collections.Generic;

namespace GameServer.Web
{
    public sealed partial class WebUser
    {
        long _nextIsn;

        public WebUser(long usn, string account, string loginType, int tutorialIndex)
        {
            Usn = usn;
            Account = account;
            LoginType = loginType;
            TutorialIndex = tutorialIndex;
            Created = DateTime.Now;
            _nextIsn = usn * 1000;
            // Starting kit, codes from the shipped tables (dfItemInfo / dfCharacterInfo / dfWeaponInfo).
            Characters.Add(new Owned(++_nextIsn, "CZ00001", 1));
            Weapons.Add(new Owned(++_nextIsn, "AR00501", 1));
            Weapons.Add(new Owned(++_nextIsn, "AS01101", 1));
            Items.Add(new Owned(++_nextIsn, "FP05501", 3));
            // The grenade the tutorial equips; the practice grenade KZ200002 is the client's own entry.
            Items.Add(new Owned(++_nextIsn, "KZ200001", 5));
            // A welcome mail with two Gold Boxes.
            AddMail("FP05501", 2);
        }

        public long Usn { get; }
        public string Account { get; }
        public string LoginType { get; }
        public DateTime Created { get; }
        public string Token { get; set; }
        public string Nick { get; set; } = string.Empty;
        public int TutorialIndex { get; set; }
        // Withdrawal requested (protocol 73) and not cancelled: the login answers ustatus "U".
        public bool DropOut { get; set; }
        public int Gold { get; set; } = 1000;
        public int Cash { get; set; }
        public int Jewel { get; set; } = 10;
        public int FriendPoint { get; set; }
        public int Exp { get; set; }
        public int StarCount { get; set; }
        public int Elo { get; set; } = 1000;
        public int PushAlarm { get; set; } = 1;
        public int PopupCount { get; set; }
        // Weapon records by title: win, lose, kill, death, assist, headshot.
        public Dictionary<string, int[]> GunRecords { get; } = new Dictionary<string, int[]>();
        // The character worn (protocol 121); 0 for the first one.
        public long CharacterIsn { get; set; }
        public List<Owned> Characters { get; } = new List<Owned>();
        public List<Owned> Weapons { get; } = new List<Owned>();
        public List<Owned> Items { get; } = new List<Owned>();
        public Dictionary<int, int> Missions { get; } = new Dictionary<int, int>();
        // Each saved match's values as the client sent them, after the usn.
        public List<string[]> SavedGames { get; } = new List<string[]>();
        public HashSet<int> RewardedMissions { get; } = new HashSet<int>();
        // Event mission progress and the rewarded ones, by event * 100 + mission (protocols 321-324).
        public Dictionary<int, int> EventMissions { get; } = new Dictionary<int, int>();
        public HashSet<int> RewardedEventMissions { get; } = new HashSet<int>();
        // Weapon-record mission progress and the rewarded ones, by record row * 100 + mission (331-333).
        public Dictionary<int, int> GunMissions { get; } = new Dictionary<int, int>();
        public HashSet<int> RewardedGunMissions { get; } = new HashSet<int>();
        // The daily attendance calendar (42-43) and the consecutive-attendance event's (114-115).
        public WebCalendar Attendance { get; } = new WebCalendar();
        public WebCalendar AttendanceContinue { get; } = new WebCalendar();
        public List<WebMail> Mails { get; } = new List<WebMail>();
        // Dispatch slots (protocols 301-303), numbered 1-3 from index 0-2.
        public WebTroop[] Troops { get; } = { new WebTroop(), new WebTroop(), new WebTroop() };
        // Items bought per shop item id (protocol 123).
        public Dictionary<int, int> Bought { get; } = new Dictionary<int, int>();
        // Equipped sets by slot (0 the player's character, 1-2 the mercenaries), as rows of protocol 17.
        public Dictionary<int, Dictionary<string, object>> Equips { get; } = new Dictionary<int, Dictionary<string, object>>();

        // Gives count of an item code: weapons (A...) and characters (C...) one entry each, other
        // items added to their stack. Returns the (last) entry.
        public Owned Grant(string itemCode, int count)
        {
            if (itemCode.StartsWith("A") || itemCode.StartsWith("C"))
            {
                List<Owned> list = itemCode.StartsWith("A") ? Weapons : Characters;
                Owned owned = null;
                for (int i = 0; i < count; i++)
                {
                    owned = new Owned(++_nextIsn, itemCode, 1);
                    list.Add(owned);
                }
                return owned;
            }
            Owned item = Items.Find(i => i.ItemCode == itemCode);
            if (item == null)
            {
                item = new Owned(++_nextIsn, itemCode, 0);
                Items.Add(item);
            }
            item.Count += count;
            return item;
        }

        public WebMail AddMail(string itemCode, int count)
        {
            var mail = new WebMail(++_nextIsn, itemCode, count, DateTime.Now);
            Mails.Add(mail);
            return mail;
        }

        public Dictionary<string, object> UserRow()
        {
            return new Dictionary<string, object>
            {
                { "usn", Usn }, { "nick", Nick }, { "gold", Gold }, { "cash", Cash }, { "jewel", Jewel }, { "friend_point", FriendPoint },
                { "exp", Exp }, { "level", 1 }, { "popup_count", PopupCount }, { "tutorial_idx", TutorialIndex }, { "c_isn", CharacterIsn != 0 ? CharacterIsn : Characters[0].Isn },
                { "star_point_pvp", 0 }, { "elo_point", WebServer._Elo(this, null) }, { "gun_star", 0 }, { "current_stage_id", 0 },
                { "db_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                { "free_give_date", FreeGiveDate.ToString("yyyy-MM-dd HH:mm:ss") }, { "vip_level", VipLevel },
                { "kakao_invite", KakaoInvites.Count }, { "kakao_invite_reward", KakaoInviteReward },
            };
        }

        static string Stamp(DateTime date)
        {
            return date == default ? string.Empty : date.ToString("yyyyMMddHHmmss");
        }

        public sealed class Owned
        {
            public Owned(long isn, string itemCode, int count)
            {
                Isn = isn;
                ItemCode = itemCode;
                Count = count;
            }

            public long Isn { get; }
            public string ItemCode { get; }
            public int Count { get; set; }
            public int Level { get; set; } = 1;
            public int Exp { get; set; }
            // A dated item's (the monthly package's) last claim and its end; default for others.
            public DateTime Start { get; set; }
            public DateTime End { get; set; }

            public Dictionary<string, object> Row(WebUser owner)
            {
                return new Dictionary<string, object>
                {
                    { "usn", owner.Usn }, { "isn", Isn }, { "itemcode", ItemCode }, { "use_cnt", Count },
                    { "level", Level }, { "exp", Exp }, { "c_level", Level }, { "cexp", Exp }, { "cgrade", 1 },
                    { "startdate", Stamp(Start) }, { "enddate", Stamp(End) },
                };
            }
        }
    }
}
