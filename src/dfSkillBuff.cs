using System;

/// <summary>
/// A skill that stays on its owner for its duration; while it runs, the owner's weapons reload
/// ReloadSpeedReducePercent percent faster.
/// </summary>
[Serializable]
public class dfSkillBuff : dfSkillInfo
{
	public float ReloadSpeedReducePercent;

	public dfSkillBuff() : base(true)
	{
	}
}
