// Part of the web server stand-in: one player's state, as the web protocols read and change it.
using System;
using System.Collections.Generic;

namespace GameServer.Web
{
    public sealed class WebUser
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
        }

        public long Usn { get; }
        public string Account { get; }
        public string LoginType { get; }
        public DateTime Created { get; }
        public string Token { get; set; }
        public string Nick { get; set; } = string.Empty;
        public int TutorialIndex { get; set; }
        public int Gold { get; set; } = 1000;
        public int Cash { get; set; }
        public int Jewel { get; set; } = 10;
        public int Exp { get; set; }
        public int StarCount { get; set; }
        public List<Owned> Characters { get; } = new List<Owned>();
        public List<Owned> Weapons { get; } = new List<Owned>();
        public List<Owned> Items { get; } = new List<Owned>();
        public Dictionary<int, int> Missions { get; } = new Dictionary<int, int>();

        public Dictionary<string, object> UserRow()
        {
            return new Dictionary<string, object>
            {
                { "usn", Usn }, { "nick", Nick }, { "gold", Gold }, { "cash", Cash }, { "jewel", Jewel },
                { "exp", Exp }, { "level", 1 }, { "tutorial_idx", TutorialIndex }, { "c_isn", Characters[0].Isn },
                { "star_point_pvp", 0 }, { "elo_point", 1000 }, { "gun_star", 0 }, { "current_stage_id", 0 },
                { "db_time", DateTime.Now.ToString("yyyyMMddHHmmss") },
            };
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

            public Dictionary<string, object> Row(WebUser owner)
            {
                return new Dictionary<string, object>
                {
                    { "usn", owner.Usn }, { "isn", Isn }, { "itemcode", ItemCode }, { "count", Count },
                    { "level", Level }, { "exp", Exp }, { "c_level", Level }, { "cexp", Exp }, { "cgrade", 1 },
                };
            }
        }
    }
}
