/*
 * Holds per-level weapon status and damage tables, indexed by 1-based level. The getters return
 * null below level 1 and clamp higher levels to each table's last entry. SecureInit fills each
 * entry's obscured fields from the plain ones, and the weapon row's SecureInit calls it for its
 * upgradeInfo.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class dfWeaponLevelData : dfFactoryItemBase
{
	public string	WeaponName;
	public int	Level;
	
	public DamageInfoStruct[]	lvDamageInfo = new DamageInfoStruct[]{};

	public WeaponStatus[] lvStatus = new WeaponStatus[]{};

	public dfWeaponLevelData()
	{
	}

	public WeaponStatus GetLevelStatus(int Level)
	{
		if( Level < 1 )
			return null;
		
		// With 10 status rows, level 3 reads index 2 and level 15 reads index 9. The table needs
		// at least one row, or the index becomes -1.
		Level = Mathf.Min(Level,lvStatus.Length);

		return lvStatus[Level-1];
	}
	
	public DamageInfoStruct GetDamageInfo(int Level)
	{
		if( Level < 1 )
			return null;
			
		// The damage table is clamped against its own length, so it can hold a different number of
		// rows than lvStatus.
		Level = Mathf.Min(Level,lvDamageInfo.Length);
		
		return lvDamageInfo[Level-1];		
	}

	public override void SecureInit()
	{
		for (int i = 0; i < lvStatus.Length; ++i)
		{
			this.lvStatus[i].Health_s	= this.lvStatus[i].Health;
			this.lvStatus[i].MaxHealth_s	= this.lvStatus[i].MaxHealth;
			this.lvStatus[i].Armor_s	= this.lvStatus[i].Armor;
			this.lvStatus[i].DamageReduceRatio_s	= this.lvStatus[i].DamageReduceRatio;
			this.lvStatus[i].ElementalResist_s	= this.lvStatus[i].ElementalResist;
			this.lvStatus[i].Speed_s	= this.lvStatus[i].Speed;
			this.lvStatus[i].Critical_s	= this.lvStatus[i].Critical;
			this.lvStatus[i].CriticalDagmageRatio_s	= this.lvStatus[i].CriticalDagmageRatio;
			this.lvStatus[i].CriResist_s	= this.lvStatus[i].CriResist;
			this.lvStatus[i].Piercing_s	= this.lvStatus[i].Piercing;
			this.lvStatus[i].FinalDamageRatio_s	= this.lvStatus[i].FinalDamageRatio;
			this.lvStatus[i].Accuracy_s	= this.lvStatus[i].Accuracy;
			this.lvStatus[i].ElementalDamageProb_s	= this.lvStatus[i].ElementalDamageProb;
			this.lvStatus[i].FireRate_s	= this.lvStatus[i].FireRate;
			this.lvStatus[i].ReloadSpeed_s	= this.lvStatus[i].ReloadSpeed;
			this.lvStatus[i].ReloadSpeedReduce_s	= this.lvStatus[i].ReloadSpeedReduce;
			this.lvStatus[i].ItemDamagePower_s	= this.lvStatus[i].ItemDamagePower;
			this.lvStatus[i].MagazineAdd_s	= this.lvStatus[i].MagazineAdd;
			this.lvStatus[i].SkillCoolTimeReduce_s	= this.lvStatus[i].SkillCoolTimeReduce;
			this.lvStatus[i].DamageAdd_s	= this.lvStatus[i].DamageAdd;
			// A fresh three-slot array is made for each entry before copying, so DamageWeight must
			// hold at least three values.
			this.lvStatus[i].DamageWeight_s	= new ObscuredInt[3];
			this.lvStatus[i].DamageWeight_s[0] = this.lvStatus[i].DamageWeight[0];
			this.lvStatus[i].DamageWeight_s[1] = this.lvStatus[i].DamageWeight[1];
			this.lvStatus[i].DamageWeight_s[2] = this.lvStatus[i].DamageWeight[2];
			this.lvStatus[i].BulletCountPerShot_s	= this.lvStatus[i].BulletCountPerShot;
			this.lvStatus[i].AmmoMax_s	= this.lvStatus[i].AmmoMax;
			this.lvStatus[i].AmmoInMagazine_s	= this.lvStatus[i].AmmoInMagazine;
		}

		// Only the absolute damage of each damage entry has an obscured twin to fill.
		for (int i = 0; i < lvDamageInfo.Length; ++i)
		{
			this.lvDamageInfo[i].fAbsoluteDamage_s	= this.lvDamageInfo[i].fAbsoluteDamage;
		}
	}
}
