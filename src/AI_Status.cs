/*
 * Holds one AI actor's tuning values as anti-cheat ObscuredFloat fields plus a response tendency,
 * and is marked serializable so an instance can be stored and edited along with its owner.
 * CopyFrom assigns every field from another instance one by one, so a field added later must also
 * be added there, or copies will keep that field's default.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// How an AI-controlled actor thinks and fights: reaction times, sight, aim spread and cool-downs.
/// </summary>
[Serializable]
public class AI_Status
{
	public ObscuredFloat ThinkTime_s = 1.0f;
	public ObscuredFloat SpreadAngle_s = 5.0f;
	public ObscuredFloat AttackDuration_s = 2.0f;
	public ObscuredFloat AngryGage_s = 100.0f;
	public ObscuredFloat Sight_Range_s = 30.0f;
	public ObscuredFloat Sight_Angle_s = 90.0f;
	public ObscuredFloat MoveCoolTime_s = 3.0f;
	public ObscuredFloat AttackCoolTime_s = 1.0f;
	public ObscuredFloat SkillCoolTime_s = 10.0f;
	public ObscuredFloat ChangeWeaponCoolTime_s = 10.0f;
	public ObscuredFloat WeakFindAbility_s = 0.0f;
	public RESPONSE_Tendency ResponseTendency = RESPONSE_Tendency.normal;

	/// <summary>
	/// other must not be null, because the first assignment already dereferences it.
	/// </summary>
	public void CopyFrom(AI_Status other)
	{
		ThinkTime_s = other.ThinkTime_s;
		SpreadAngle_s = other.SpreadAngle_s;
		AttackDuration_s = other.AttackDuration_s;
		AngryGage_s = other.AngryGage_s;
		Sight_Range_s = other.Sight_Range_s;
		Sight_Angle_s = other.Sight_Angle_s;
		MoveCoolTime_s = other.MoveCoolTime_s;
		AttackCoolTime_s = other.AttackCoolTime_s;
		SkillCoolTime_s = other.SkillCoolTime_s;
		ChangeWeaponCoolTime_s = other.ChangeWeaponCoolTime_s;
		WeakFindAbility_s = other.WeakFindAbility_s;
		ResponseTendency = other.ResponseTendency;
	}
}
