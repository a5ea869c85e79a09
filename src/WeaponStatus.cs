/*
 * Holds a weapon's serialized configuration fields next to runtime-only obscured copies of four of
 * them. Clear, CopyFrom and Accumulate extend the base Status versions. They touch the weapon part
 * only when the other status is also a WeaponStatus.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A weapon's stats: the actor stats it adds, plus its type, fire mode, ammo and accuracy.
/// </summary>
[Serializable]
public class WeaponStatus : Status
{
	public EWeaponType eType = EWeaponType.Assault;
	public EShotMode eShotMode = EShotMode.FullAuto;
	public float Accuracy;
	public int AmmoMax;
	public int AmmoInMagazine;
	public int BulletCountPerShot = 1;
	public float CoolTime;
	public float SpreadAngle;
	public float MaxRange = 100.0f;
	public float ProjectileSpeed;

	/// <summary>
	/// These obscured values are not serialized, and they are the values Clear zeros and Accumulate
	/// sums.
	/// </summary>
	[NonSerialized] public ObscuredFloat Accuracy_s;
	[NonSerialized] public ObscuredInt AmmoMax_s;
	[NonSerialized] public ObscuredInt AmmoInMagazine_s;
	[NonSerialized] public ObscuredInt BulletCountPerShot_s;

	public override void Clear()
	{
		base.Clear();
		// Only the obscured fields are zeroed; the serialized configuration stays as it was.
		Accuracy_s = 0.0f;
		AmmoMax_s = AmmoInMagazine_s = BulletCountPerShot_s = 0;
	}

	public override void CopyFrom(Status other)
	{
		base.CopyFrom(other);
		WeaponStatus weapon = other as WeaponStatus;
		// A non-weapon status contributes only its base part.
		if (weapon == null)
			return;

		eType = weapon.eType; eShotMode = weapon.eShotMode; Accuracy = weapon.Accuracy; AmmoMax = weapon.AmmoMax;
		AmmoInMagazine = weapon.AmmoInMagazine; BulletCountPerShot = weapon.BulletCountPerShot; CoolTime = weapon.CoolTime;
		SpreadAngle = weapon.SpreadAngle; MaxRange = weapon.MaxRange; ProjectileSpeed = weapon.ProjectileSpeed;
		Accuracy_s = weapon.Accuracy_s; AmmoMax_s = weapon.AmmoMax_s; AmmoInMagazine_s = weapon.AmmoInMagazine_s;
		BulletCountPerShot_s = weapon.BulletCountPerShot_s;
	}

	public override void Accumulate(Status other)
	{
		base.Accumulate(other);
		WeaponStatus weapon = other as WeaponStatus;
		if (weapon == null)
			return;

		// Only the four obscured values are summed: AmmoMax_s 30 plus 10 gives 40. Type, fire
		// mode, cool time, spread, range and projectile speed stay unchanged.
		Accuracy_s += weapon.Accuracy_s;
		AmmoMax_s += weapon.AmmoMax_s;
		AmmoInMagazine_s += weapon.AmmoInMagazine_s;
		BulletCountPerShot_s += weapon.BulletCountPerShot_s;
	}
}
