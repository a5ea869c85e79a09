// Part of the web server stand-in: the equipped sets, read by PROTOCOL_EQUIPINFO (17) and written by
// PROTOCOL_SAVE_EQUIP (18), and the skills chosen for a match (31, 32). A new player has the starting
// character with the two starting weapons in slot 0; a character in no set is answered as a helper
// in the slot numbered by its isn, as the client saves one it takes out of a slot.
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        object _EquipInfo(WebUser user)
        {
            if (!user.Equips.ContainsKey(0))
            {
                WebUser.Owned a = user.Weapons.Count > 0 ? user.Weapons[0] : null;
                WebUser.Owned b = user.Weapons.Count > 1 ? user.Weapons[1] : null;
                user.Equips[0] = _EquipRow(user, 0, a?.ItemCode ?? string.Empty, a?.Isn ?? 0, b?.ItemCode ?? string.Empty, b?.Isn ?? 0,
                    0, 0, string.Empty, string.Empty, 0, 0, user.Characters[0].Isn, "N");
            }
            IEnumerable<Dictionary<string, object>> unplaced = user.Characters.Where(c => !user.Equips.Values.Any(e => (long)e["c_isn"] == c.Isn))
                .Select(c => _EquipRow(user, (int)c.Isn, string.Empty, 0, string.Empty, 0, 0, 0, string.Empty, string.Empty, 0, 0, c.Isn, "Y"));
            return _Ok(user.Equips.OrderBy(e => e.Key).Select(e => e.Value).Concat(unplaced).ToArray());
        }

        object _SkillEquipInfo(WebUser user)
        {
            return _Ok(user.SkillEquips.OrderBy(e => e.Key).Select(e => e.Value).ToArray());
        }

        // args: usn, play type, then three skill codes each with its isn (0 for a skill not owned; the
        // practice grenade's is the client's own, long.MaxValue).
        object _SaveSkillEquip(WebUser user, List<string> args)
        {
            var row = new Dictionary<string, object> { { "usn", user.Usn }, { "playtype", int.Parse(args[2]) } };
            for (int i = 0; i < 3; i++)
            {
                string code = args[3 + 2 * i];
                long isn = long.Parse(args[4 + 2 * i]);
                if (isn != 0 && !(isn == long.MaxValue && code == "KZ200002") && !user.Items.Any(o => o.Isn == isn && o.ItemCode == code))
                {
                    return _Error(ErrNoData);
                }
                row["skill_0" + (i + 1)] = code;
                row["skill_isn_0" + (i + 1)] = isn;
            }
            user.SkillEquips[(int)row["playtype"]] = row;
            return _Ok(row);
        }

        // args: protocol, usn, slot, weapon A code and isn, weapon B code and isn, damage, armor,
        // cartridge A and B codes, cartridge A and B isn, character isn, helper flag.
        object _SaveEquip(WebUser user, List<string> args)
        {
            int slot = int.Parse(args[2]);
            user.Equips[slot] = _EquipRow(user, slot, args[3], long.Parse(args[4]), args[5], long.Parse(args[6]),
                int.Parse(args[7]), int.Parse(args[8]), args[9], args[10], long.Parse(args[11]), long.Parse(args[12]),
                long.Parse(args[13]), args[14]);
            return _Ok(user.Equips[slot]);
        }

        static Dictionary<string, object> _EquipRow(WebUser user, int slot, string aCode, long aIsn, string bCode, long bIsn,
            int damage, int defense, string aCartridge, string bCartridge, long aCartridgeIsn, long bCartridgeIsn, long characterIsn, string helper)
        {
            return new Dictionary<string, object>
            {
                { "usn", user.Usn }, { "slot_no", slot }, { "a_itemcode", aCode }, { "a_isn", aIsn }, { "b_itemcode", bCode },
                { "b_isn", bIsn }, { "damage_p", damage }, { "defense_p", defense }, { "a_cartridge", aCartridge },
                { "b_cartridge", bCartridge }, { "a_cartridge_isn", aCartridgeIsn }, { "b_cartridge_isn", bCartridgeIsn },
                { "c_isn", characterIsn }, { "helper_f", helper },
            };
        }
    }
}
