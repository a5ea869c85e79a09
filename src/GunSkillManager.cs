using UnityEngine;
using Assets.Scripts.Cores;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The local player's gun skill gauge (0 to 100): hits dealt, hits taken, kills and assists fill
/// it, and the weapon's gun skill may be used once it is full; using it empties the gauge. While an
/// "AutoAim" gun skill runs, the player's shots go to the nearest enemy; starting a "FlameBullet"
/// gun skill loads one burning round. The reflect shield values are set by the shield skill.
/// </summary>
public class GunSkillManager
{
	public enum GageType
	{
		Attack,
		Damaged,
		Kill,
		Assist,
	}

	public const float MaxGage = 100.0f;
	private static readonly float[] GageGain = { 1.0f, 2.0f, 10.0f, 5.0f };

	public ObscuredFloat GunSkillGage = 0.0f;
	public ObscuredBool bAutoAim = false;
	public bool bFlameBullet;
	public bool bReflectShield;
	public float reflect_rate;

	private readonly CharacterHuman _owner;
	private dfSkillInfo _lastGunSkill;

	public GunSkillManager(CharacterHuman owner)
	{
		_owner = owner;
	}

	public void InitGunSkillGage()
	{
		GunSkillGage = 0.0f;
	}

	public void IncreaseGunSkillGage(GageType type)
	{
		if (!_owner.IsMyPlayerActor() || _owner.skillManager.gunSkillCount == 0)
			return;
		GunSkillGage = Mathf.Min(MaxGage, GunSkillGage + GageGain[(int)type]);
	}

	/// <summary>
	/// Fills the gauge by the given share of a full gauge.
	/// </summary>
	public void SetGunSkillGage(float ratio)
	{
		GunSkillGage = Mathf.Clamp(GunSkillGage + ratio * MaxGage, 0.0f, MaxGage);
	}

	public bool IsEnableGunSkill()
	{
		return GunSkillGage >= MaxGage;
	}

	public bool IsAutoTargeting()
	{
		return bAutoAim;
	}

	/// <summary>
	/// The icon of the current weapon's gun skill, named after the skill's table row.
	/// </summary>
	public string GetIconName()
	{
		if (_owner.currentWeapon == null)
			return string.Empty;
		dfWeaponInfo weaponInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfWeaponInfo>(_owner.currentWeapon.iFactoryIndex);
		if (weaponInfo == null || weaponInfo.gunSkillInfo == null)
			return string.Empty;
		return weaponInfo.gunSkillInfo.skillFactoryIndex.ToString();
	}

	/// <summary>
	/// Where the nearest living enemy is aimed at; straight ahead along the current shot without one.
	/// </summary>
	public Vector3 GetNearestEnemyPos()
	{
		Vector3 from = _owner.collisionCenter;
		GameActor nearest = null;
		float nearestDistance = float.MaxValue;
		if (_owner.teamInfo != null)
		{
			foreach (GameActor enemy in _owner.teamInfo.enemies)
			{
				if (enemy == null || enemy.IsDead() || !enemy.gameObject.activeInHierarchy)
					continue;
				float distance = Vector3.Distance(from, enemy.collisionCenter);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = enemy;
				}
			}
		}

		if (nearest != null)
			return nearest.GetAimTarget(0);
		return _owner.currentWeapon != null ? _owner.currentWeapon.vFireDest : from + _owner.forward;
	}

	public void LateUpdate()
	{
		dfSkillInfo running = _owner.skillManager.GetRunningGunSkill();
		bAutoAim = running != null && running.SkillName == "AutoAim";
		if (running != null && running != _lastGunSkill && running.SkillName == "FlameBullet")
			bFlameBullet = true;
		_lastGunSkill = running;
	}
}
