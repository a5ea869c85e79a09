/*
 * Parameters of one attack's damage. The absolute damage is kept in an anti-cheat obscured copy,
 * which is the value the calculator reads.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable()]
public class DamageInfoStruct
{
	public float fAbsoluteDamage;
	public float applyRatio = 1.0f;

	[HideInInspector]
	public ObscuredFloat fAbsoluteDamage_s = 0.0f;
	public EDamageType eDamageType;
	public float damageRatioPerMaxHp;

	[HideInInspector]
	public float powerOneShot_splashDamage_rate = 0.0f;

	// 상대의 공격을 튕기는가 여부
	[HideInInspector]
	public bool bReflectDamage = false;

	/// <summary>
	/// Must run after fAbsoluteDamage is set, because damage calculation reads only the obscured
	/// copy.
	/// </summary>
	public void SecureInit() {
		fAbsoluteDamage_s = fAbsoluteDamage;
	}

	/// <summary>
	/// bReflectDamage is not copied, so a clone starts with it false.
	/// </summary>
	public void CopyFrom(DamageInfoStruct other) {
		if (other == null) {
			return;
		}

		this.fAbsoluteDamage = other.fAbsoluteDamage;
		this.applyRatio = other.applyRatio;
		this.fAbsoluteDamage_s = other.fAbsoluteDamage_s;
		this.eDamageType = other.eDamageType;
		this.damageRatioPerMaxHp = other.damageRatioPerMaxHp;
		this.powerOneShot_splashDamage_rate = other.powerOneShot_splashDamage_rate;
	}

	public DamageInfoStruct Clone() {
		DamageInfoStruct result = new DamageInfoStruct();
		result.CopyFrom(this);
		return result;
	}
}
