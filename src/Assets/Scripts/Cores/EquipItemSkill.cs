/*
 * Holds the three item skills a user takes into a match, one set of fields per slot. SetData fills
 * the codes, isns and table indexes from one result row. The held counts stay as they were until
 * CalcSkillItemCount looks each isn up in the user's inventory, so call it after SetData. The slot
 * getters read these fields by slot number.
 */
using Assets.Scripts.User;

namespace Assets.Scripts.Cores
{
	/// <summary>
	/// The three item skills taken into a match: item code, table index, inventory isn and how
	/// many of the item the user holds.
	/// </summary>
	public class EquipItemSkill
	{
		public string skill_01 = string.Empty;
		public string skill_02 = string.Empty;
		public string skill_03 = string.Empty;
		public int skill_index_01;
		public int skill_index_02;
		public int skill_index_03;
		public long skill_isn_01;
		public long skill_isn_02;
		public long skill_isn_03;
		public uint skill_count_01;
		public uint skill_count_02;
		public uint skill_count_03;

		public void SetData(WebProcessor.JSResult result, int index)
		{
			skill_01 = result.GetValue("skill_01", index);
			skill_02 = result.GetValue("skill_02", index);
			skill_03 = result.GetValue("skill_03", index);
			skill_isn_01 = result.GetValue<long>("skill_isn_01", index);
			skill_isn_02 = result.GetValue<long>("skill_isn_02", index);
			skill_isn_03 = result.GetValue<long>("skill_isn_03", index);
			// The table index is the number after the code's first two characters, so "IT0005"
			// gives 5; a null, short or non-numeric code gives 0.
			skill_index_01 = IndexOf(skill_01);
			skill_index_02 = IndexOf(skill_02);
			skill_index_03 = IndexOf(skill_03);
		}

		public string GetSkillCode(int slot)
		{
			// Any slot other than 0 or 1 reads the third set of fields.
			return slot == 0 ? skill_01 : slot == 1 ? skill_02 : skill_03;
		}

		public long GetSkillIsn(int slot)
		{
			return slot == 0 ? skill_isn_01 : slot == 1 ? skill_isn_02 : skill_isn_03;
		}

		public int GetSkillCount(int slot)
		{
			return (int)(slot == 0 ? skill_count_01 : slot == 1 ? skill_count_02 : skill_count_03);
		}

		/// <summary>
		/// Counts from the user's item inventory how many of each equipped skill item are held.
		/// </summary>
		public void CalcSkillItemCount(User.User user, dfModeInfo modeInfo = null, bool forDev = false)
		{
			skill_count_01 = (uint)CountOf(user, skill_isn_01);
			skill_count_02 = (uint)CountOf(user, skill_isn_02);
			skill_count_03 = (uint)CountOf(user, skill_isn_03);
		}

		public EquipItemSkill Clone()
		{
			// Every field is a value or a string, so the copy can be changed without touching this
			// one.
			return (EquipItemSkill)MemberwiseClone();
		}

		private static int IndexOf(string itemCode)
		{
			int index;
			return itemCode != null && itemCode.Length > 2 && int.TryParse(itemCode.Substring(2), out index) ? index : 0;
		}

		private static int CountOf(User.User user, long isn)
		{
			// An isn of 0 marks an empty slot and counts as 0 without a lookup; an isn the user no
			// longer holds also counts as 0.
			ItemInven item = isn == 0 ? null : user.GetItemFromIsn(isn);
			return item == null ? 0 : item.use_cnt;
		}
	}
}
