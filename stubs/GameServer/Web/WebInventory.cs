// Part of the web server stand-in: what the shop's random boxes give (11, 85), weapon level-up
// (19), selling (86), disassembly (67), an owned weapon selection box (120; the tutorial's end, 49,
// mails one with a mercenary) and the worn character skin (121).
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        // What each random box gives, as the shipped dfItemInfo boxes: item code and count.
        public static readonly Dictionary<string, (string ItemCode, int Count)> BoxTable = new Dictionary<string, (string, int)>
        {
            { "FP05501", ("TK00031", 2) },
            { "FP05502", ("AR00502", 1) },
            { "FP05505", ("TK00031", 1) },
            { "FP05507", ("TK00031", 1) },
        };

        // The experience a level-up material gives, as the shipped dfItemInfo addexp.
        static readonly Dictionary<string, int> MaterialExp = new Dictionary<string, int> { { "TK00031", 500 }, { "EW00032", 500 } };

        // The gold an owned item sells for, as the shipped dfItemInfo gold_price.
        static readonly Dictionary<string, int> SalePrice = new Dictionary<string, int>
        {
            { "AR00501", 1000 }, { "AS01101", 2500 }, { "TK00031", 100 }, { "EW00032", 100 },
        };

        // What disassembling a weapon costs and gives, as the shipped dfWeaponDisassembleData rows:
        // weapon code, gold, material code and count.
        static readonly Dictionary<string, (int Gold, string Material, int Count)> DisassembleTable =
            new Dictionary<string, (int, string, int)>
        {
            { "AR00501", (200, "TK00031", 2) },
            { "AR00502", (200, "TK00031", 2) },
            { "AS01101", (300, "TK00031", 3) },
        };

        // args: usn, weapon isn, weapon code. A weapon in an equipped set is not taken apart.
        object _DisassembleWeapon(WebUser user, long isn, string itemCode)
        {
            WebUser.Owned weapon = user.Weapons.Find(w => w.Isn == isn && w.ItemCode == itemCode);
            (int gold, string material, int count) row;
            if (weapon == null || !DisassembleTable.TryGetValue(itemCode, out row) || _IsEquipped(user, isn))
            {
                return _Error(ErrNoData);
            }
            if (user.Gold < row.gold)
            {
                return _Error(ErrLackGold);
            }
            user.Gold -= row.gold;
            user.Weapons.Remove(weapon);
            user.Grant(row.material, row.count);
            return _Ok(new Dictionary<string, object> { { "itemcode", row.material }, { "give_count", row.count } });
        }

        // args: usn, ticket item id, weapon item id, count, gun star: an owned ticket is used up.
        object _SelectItem(WebUser user, int ticketId, int weaponId)
        {
            WebUser.Owned ticket = user.Items.Find(i => ItemId(i.ItemCode) == ticketId && i.Count > 0);
            string[] offered;
            string weapon = ticket != null && SelectTable.TryGetValue(ticket.ItemCode, out offered)
                ? offered.FirstOrDefault(w => ItemId(w) == weaponId) : null;
            if (weapon == null)
            {
                return _Error(ErrNoData);
            }
            if (--ticket.Count == 0)
            {
                user.Items.Remove(ticket);
            }
            return _Ok(user.Grant(weapon, 1).Row(user));
        }

        static bool _IsEquipped(WebUser user, long isn)
        {
            return user.Equips.Values.Any(e => (long)e["a_isn"] == isn || (long)e["b_isn"] == isn);
        }

        // args: usn, area, box item id. The box is paid as the store sells it and opened at once.
        object _BuyBox(WebUser user, int itemId)
        {
            StoreRow row = StoreTable.FirstOrDefault(r => ItemId(r.ItemCode) == itemId && r.SellType != "C");
            if (row == null || !BoxTable.ContainsKey(row.ItemCode))
            {
                return _Error(ErrNoData);
            }
            int error = _Pay(user, row);
            if (error != 0)
            {
                return _Error(error);
            }
            return _Ok(_OpenBox(user, row.ItemCode));
        }

        // args: usn, area, box item id, count, mail seq. A mailed box is taken out and opened.
        object _OpenMailedBox(WebUser user, int itemId, long seq)
        {
            WebMail mail = user.Mails.Find(m => m.Seq == seq);
            if (mail == null || ItemId(mail.ItemCode) != itemId || !BoxTable.ContainsKey(mail.ItemCode))
            {
                return _Error(ErrNoData);
            }
            user.Mails.Remove(mail);
            return _Ok(Enumerable.Range(0, mail.Count).Select(i => _OpenBox(user, mail.ItemCode)).ToArray());
        }

        Dictionary<string, object> _OpenBox(WebUser user, string boxCode)
        {
            (string itemCode, int count) = BoxTable[boxCode];
            return _NewItemRow(user.Grant(itemCode, count), count);
        }

        // args: usn, weapon code, weapon isn, material code, material isn, material count, gold, skill.
        // A character is levelled up the same way, its code and isn in the weapon's place.
        object _UpgradeWeapon(WebUser user, List<string> args)
        {
            WebUser.Owned weapon = user.Weapons.Concat(user.Characters).FirstOrDefault(w => w.Isn == long.Parse(args[3]));
            WebUser.Owned material = user.Items.Find(i => i.Isn == long.Parse(args[5]));
            int count = int.Parse(args[6]), gold = int.Parse(args[7]);
            int exp;
            if (weapon == null || material == null || !MaterialExp.TryGetValue(material.ItemCode, out exp) || count <= 0
                || material.Count < count)
            {
                return _Error(ErrNoData);
            }
            if (user.Gold < gold)
            {
                return _Error(ErrLackGold);
            }
            user.Gold -= gold;
            material.Count -= count;
            if (material.Count == 0)
            {
                user.Items.Remove(material);
            }
            weapon.Exp += exp * count;
            return _Ok(weapon.Row(user));
        }

        // args: usn, item code, isn. A weapon in an equipped set is not sold.
        object _SellItem(WebUser user, string itemCode, long isn)
        {
            List<WebUser.Owned> list = itemCode.StartsWith("A") ? user.Weapons : user.Items;
            WebUser.Owned owned = list.Find(o => o.Isn == isn && o.ItemCode == itemCode);
            int price;
            if (owned == null || !SalePrice.TryGetValue(itemCode, out price) || _IsEquipped(user, isn))
            {
                return _Error(ErrNoData);
            }
            list.Remove(owned);
            user.Gold += price * owned.Count;
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "gold", user.Gold } });
        }

        // args: usn, character isn. The character worn in the lobby and in matches.
        object _SaveSkin(WebUser user, long isn)
        {
            if (!user.Characters.Any(c => c.Isn == isn))
            {
                return _Error(ErrNoData);
            }
            user.CharacterIsn = isn;
            return _Ok(new Dictionary<string, object> { { "usn", user.Usn }, { "c_isn", isn } });
        }
    }
}
