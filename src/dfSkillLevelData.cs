/*
 * Holds a skill's upgrade item codes and one row of three abilities per level. GetLevelAbilities
 * picks the row for a level, and SecureInit copies each ability's value into its obscured value_s.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class SkillAbility
{
	public enum ESkillAbilityType
	{
		None = 0,
		SkillCoolTime,
		Damage,
	}
	/// <summary>
	/// Equals 3, the number of members from None through Damage.
	/// </summary>
	public const int SkillAbilityTypeCount = (int)ESkillAbilityType.Damage + 1;

	public ESkillAbilityType eType;

	public float value;

	[HideInInspector]
	public ObscuredFloat value_s;
}

[Serializable]
public class SkillData
{
	public const int AbilityCount = 3;
	public SkillAbility[] SkillAbilities = new SkillAbility[AbilityCount]{new SkillAbility(), new SkillAbility(), new SkillAbility()};
}

[Serializable]
public class dfSkillLevelData : dfFactoryItemBase
{
	public string[]	upgradeItems = new string[]{};

	public SkillData[] skillData = new SkillData[]{};

	public dfSkillLevelData()
	{
	}

	public SkillAbility[]	GetLevelAbilities(int Level)
	{
		if( Level <= 0 )
			return new SkillAbility[]{};

		// Levels are 1-based and clamped to the last row: with 4 rows, level 2 reads index 1 and
		// level 9 reads index 3. skillData therefore needs at least one row.
		int iTempLevel = Mathf.Min(skillData.Length - 1, Level-1);

		return skillData[iTempLevel].SkillAbilities;
	}

	public override void SecureInit()
	{
		for (int i = 0; i < skillData.Length; i++)
		{
			for (int j = 0; j < skillData[i].SkillAbilities.Length; j++)
			{
				skillData[i].SkillAbilities[j].value_s = skillData[i].SkillAbilities[j].value;
			}
		}
	}
}
