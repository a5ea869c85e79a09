using System;

/// <summary>
/// Achievement row; eType names the in-match events a report counts.
/// </summary>
[Serializable]
public class dfAchievements : dfFactoryItemBase
{
	public enum eType
	{
		Kill,
		Death,
		Assist,
		Headshot,
		Combo,
		Continueous_Kill,
		Skill_Kill,
		GunA_Kill,
		GunB_Kill,
	}
}
