using System;

/// <summary>
/// A skill that stays on its owner for its duration, beside whatever else the owner does. While it
/// runs: the owner's weapons reload ReloadSpeedReducePercent percent faster; its hits are scaled
/// by OffencePercent, crit chance by CriticalPercent plus Critical, and gain AddDamage; hits on it
/// are scaled by DepencePercent (armour) and DamageReducePercent. A percent of 0 counts as 100.
/// </summary>
[Serializable]
public class dfSkillBuff : dfSkillInfo
{
	public float ReloadSpeedReducePercent;
	public float OffencePercent;
	public float CriticalPercent;
	public int Critical;
	public float AddDamage;
	public float DepencePercent;
	public float DamageReducePercent;

	public dfSkillBuff() : base(true)
	{
	}
}
