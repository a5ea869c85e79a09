/*
 * Holds one character slot's loadout, read from a server result row, with its ids kept in
 * ObscuredLong and ObscuredInt. SetData overwrites every field from the given row index. Item
 * skills per play type live in a dictionary that GetItemSkillData fills lazily, and both
 * SetItemSkillData and IsSkillEquip work through it. Clone gives the copy its own dictionary of
 * cloned skill sets.
 */
using System.Collections.Generic;
using Assets.Scripts.Cores;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.User
{
	/// <summary>
	/// A character slot's loadout: weapons A/B, their cartridges, the character itself and the
	/// item skills equipped per play type.
	/// </summary>
	public class EquipData
	{
		public ObscuredLong usn;
		public ObscuredInt slot_no;
		public string a_itemcode = string.Empty;
		public ObscuredLong a_isn;
		public string b_itemcode = string.Empty;
		public ObscuredLong b_isn;
		public int damage_p;
		public int defense_p;
		public string a_cartridge = string.Empty;
		public string b_cartridge = string.Empty;
		public ObscuredLong a_cartridge_isn;
		public ObscuredLong b_cartridge_isn;
		public ObscuredLong c_isn;
		/// <summary>
		/// A single flag letter, 'N' until a row supplies one.
		/// </summary>
		public char helper_f = 'N';

		/// <summary>
		/// Keyed by play type; entries are only ever added, never removed, here.
		/// </summary>
		private Dictionary<int, EquipItemSkill> _itemSkills = new Dictionary<int, EquipItemSkill>();

		public void SetData(WebProcessor.JSResult result, int index)
		{
			usn = result.GetValue<long>("usn", index);
			slot_no = result.GetValue<int>("slot_no", index);
			a_itemcode = result.GetValue("a_itemcode", index);
			a_isn = result.GetValue<long>("a_isn", index);
			b_itemcode = result.GetValue("b_itemcode", index);
			b_isn = result.GetValue<long>("b_isn", index);
			damage_p = result.GetValue<int>("damage_p", index);
			defense_p = result.GetValue<int>("defense_p", index);
			a_cartridge = result.GetValue("a_cartridge", index);
			b_cartridge = result.GetValue("b_cartridge", index);
			a_cartridge_isn = result.GetValue<long>("a_cartridge_isn", index);
			b_cartridge_isn = result.GetValue<long>("b_cartridge_isn", index);
			c_isn = result.GetValue<long>("c_isn", index);
			string helper = result.GetValue("helper_f", index);
			// Empty or missing flag text falls back to 'N'; longer text keeps only its first
			// character.
			helper_f = string.IsNullOrEmpty(helper) ? 'N' : helper[0];
		}

		/// <summary>
		/// The skills of a play type; an empty set is made on the first look-up.
		/// </summary>
		public EquipItemSkill GetItemSkillData(int playType)
		{
			EquipItemSkill skills;
			if (!_itemSkills.TryGetValue(playType, out skills))
			{
				// The new set is stored, so a later SetItemSkillData call fills the same object
				// the caller already holds.
				skills = new EquipItemSkill();
				_itemSkills[playType] = skills;
			}

			return skills;
		}

		public void SetItemSkillData(WebProcessor.JSResult result, int playType, int index)
		{
			GetItemSkillData(playType).SetData(result, index);
		}

		public bool IsSkillEquip(long isn)
		{
			// Searches all three skill slots of every play type and stops at the first match.
			foreach (EquipItemSkill skills in _itemSkills.Values)
			{
				if (skills.skill_isn_01 == isn || skills.skill_isn_02 == isn || skills.skill_isn_03 == isn)
				{
					return true;
				}
			}

			return false;
		}

		public EquipData Clone()
		{
			// MemberwiseClone copies the value fields and strings but would share the skill
			// dictionary, so the dictionary is replaced next.
			EquipData copy = (EquipData)MemberwiseClone();
			copy._itemSkills = new Dictionary<int, EquipItemSkill>();
			foreach (KeyValuePair<int, EquipItemSkill> pair in _itemSkills)
			{
				copy._itemSkills[pair.Key] = pair.Value.Clone();
			}

			return copy;
		}
	}
}
