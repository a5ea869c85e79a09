/*
 * Stat block for an actor or weapon, kept in two copies: plain serialized fields filled from data
 * rows, and NonSerialized ObscuredFloat/ObscuredInt mirrors. SecureInit must run after the plain
 * fields are loaded, because Clear, Accumulate and ApplyAbility work on the obscured mirrors only.
 * CopyFrom copies both sets. Totals are built on the obscured copies: Clear zeroes them,
 * Accumulate adds another status's values, and ApplyAbility adds ability values.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The stats of an actor or weapon. Rows load the plain fields; SecureInit copies them into the
/// obscured *_s fields, which the match reads and sums. DamageWeight is indexed by the target's
/// armor type.
/// </summary>
[Serializable]
public class Status
{
	public float Health;
	public float MaxHealth;
	public float Speed;
	public int Armor;
	public int CriResist;
	public float DamageReduceRatio;
	public float ElementalResist;
	public int Critical;
	public float CriticalDagmageRatio;
	public int Piercing;
	public float FinalDamageRatio;
	public float ElementalDamageProb;
	public float FireRate;
	public float ReloadSpeed;
	public float ReloadSpeedReduce;
	public float ItemDamagePower;
	public int MagazineAdd;
	public float DamageAdd;
	public float SkillCoolTimeReduce;
	/// <summary>
	/// One weight per armor type index; EArmorType defines only Human, at index 0.
	/// </summary>
	public int[] DamageWeight = new int[3];

	/// <summary>
	/// NonSerialized keeps the obscured mirrors out of serialization, so they get values only
	/// through the methods here.
	/// </summary>
	[NonSerialized] public ObscuredFloat Health_s;
	[NonSerialized] public ObscuredFloat MaxHealth_s;
	[NonSerialized] public ObscuredFloat Speed_s;
	[NonSerialized] public ObscuredInt Armor_s;
	[NonSerialized] public ObscuredInt CriResist_s;
	[NonSerialized] public ObscuredFloat DamageReduceRatio_s;
	[NonSerialized] public ObscuredFloat ElementalResist_s;
	[NonSerialized] public ObscuredInt Critical_s;
	[NonSerialized] public ObscuredFloat CriticalDagmageRatio_s;
	[NonSerialized] public ObscuredInt Piercing_s;
	[NonSerialized] public ObscuredFloat FinalDamageRatio_s;
	[NonSerialized] public ObscuredFloat ElementalDamageProb_s;
	[NonSerialized] public ObscuredFloat FireRate_s;
	[NonSerialized] public ObscuredFloat ReloadSpeed_s;
	[NonSerialized] public ObscuredFloat ReloadSpeedReduce_s;
	[NonSerialized] public ObscuredFloat ItemDamagePower_s;
	[NonSerialized] public ObscuredInt MagazineAdd_s;
	[NonSerialized] public ObscuredFloat DamageAdd_s;
	[NonSerialized] public ObscuredFloat SkillCoolTimeReduce_s;
	/// <summary>
	/// Created with length 3, and every loop below stops at index 3.
	/// </summary>
	[NonSerialized] public ObscuredInt[] DamageWeight_s = new ObscuredInt[3];

	/// <summary>
	/// Copies the plain values a row loaded into the obscured fields.
	/// </summary>
	public void SecureInit()
	{
		Health_s = Health; MaxHealth_s = MaxHealth; Speed_s = Speed; Armor_s = Armor; CriResist_s = CriResist;
		DamageReduceRatio_s = DamageReduceRatio; ElementalResist_s = ElementalResist; Critical_s = Critical;
		CriticalDagmageRatio_s = CriticalDagmageRatio; Piercing_s = Piercing; FinalDamageRatio_s = FinalDamageRatio;
		ElementalDamageProb_s = ElementalDamageProb; FireRate_s = FireRate; ReloadSpeed_s = ReloadSpeed;
		ReloadSpeedReduce_s = ReloadSpeedReduce; ItemDamagePower_s = ItemDamagePower; MagazineAdd_s = MagazineAdd;
		DamageAdd_s = DamageAdd; SkillCoolTimeReduce_s = SkillCoolTimeReduce;
		// The loop stops at the shorter of 3 and the plain array. A shorter DamageWeight therefore
		// leaves the remaining obscured weights as they were.
		for (int i = 0; i < 3 && i < DamageWeight.Length; ++i)
			DamageWeight_s[i] = DamageWeight[i];
	}

	public virtual void Clear()
	{
		// Only the obscured mirrors are reset. The plain loaded values stay, so SecureInit can
		// restore them.
		Health_s = MaxHealth_s = Speed_s = DamageReduceRatio_s = ElementalResist_s = 0.0f;
		CriticalDagmageRatio_s = FinalDamageRatio_s = ElementalDamageProb_s = FireRate_s = 0.0f;
		ReloadSpeed_s = ReloadSpeedReduce_s = ItemDamagePower_s = DamageAdd_s = SkillCoolTimeReduce_s = 0.0f;
		Armor_s = CriResist_s = Critical_s = Piercing_s = MagazineAdd_s = 0;
		// A new zero array replaces the old one rather than zeroing it in place.
		DamageWeight_s = new ObscuredInt[3];
	}

	/// <summary>
	/// Takes over both the plain and the obscured values of another status.
	/// </summary>
	public virtual void CopyFrom(Status other)
	{
		if (other == null)
			return;

		Health = other.Health; MaxHealth = other.MaxHealth; Speed = other.Speed; Armor = other.Armor;
		CriResist = other.CriResist; DamageReduceRatio = other.DamageReduceRatio; ElementalResist = other.ElementalResist;
		Critical = other.Critical; CriticalDagmageRatio = other.CriticalDagmageRatio; Piercing = other.Piercing;
		FinalDamageRatio = other.FinalDamageRatio; ElementalDamageProb = other.ElementalDamageProb; FireRate = other.FireRate;
		ReloadSpeed = other.ReloadSpeed; ReloadSpeedReduce = other.ReloadSpeedReduce; ItemDamagePower = other.ItemDamagePower;
		MagazineAdd = other.MagazineAdd; DamageAdd = other.DamageAdd; SkillCoolTimeReduce = other.SkillCoolTimeReduce;
		// The plain weights are cloned so the two statuses don't share one array; a null source
		// gives three zeros.
		DamageWeight = other.DamageWeight == null ? new int[3] : (int[])other.DamageWeight.Clone();

		Health_s = other.Health_s; MaxHealth_s = other.MaxHealth_s; Speed_s = other.Speed_s; Armor_s = other.Armor_s;
		CriResist_s = other.CriResist_s; DamageReduceRatio_s = other.DamageReduceRatio_s; ElementalResist_s = other.ElementalResist_s;
		Critical_s = other.Critical_s; CriticalDagmageRatio_s = other.CriticalDagmageRatio_s; Piercing_s = other.Piercing_s;
		FinalDamageRatio_s = other.FinalDamageRatio_s; ElementalDamageProb_s = other.ElementalDamageProb_s; FireRate_s = other.FireRate_s;
		ReloadSpeed_s = other.ReloadSpeed_s; ReloadSpeedReduce_s = other.ReloadSpeedReduce_s; ItemDamagePower_s = other.ItemDamagePower_s;
		MagazineAdd_s = other.MagazineAdd_s; DamageAdd_s = other.DamageAdd_s; SkillCoolTimeReduce_s = other.SkillCoolTimeReduce_s;
		// The obscured weights also get a new array. A shorter source leaves the remaining entries
		// at 0.
		DamageWeight_s = new ObscuredInt[3];
		if (other.DamageWeight_s != null)
			for (int i = 0; i < 3 && i < other.DamageWeight_s.Length; ++i)
				DamageWeight_s[i] = other.DamageWeight_s[i];
	}

	/// <summary>
	/// Adds the obscured values of another status to this one; a damage weight is taken over where
	/// this one has none.
	/// </summary>
	public virtual void Accumulate(Status other)
	{
		if (other == null)
			return;

		// Every obscured stat is summed, Health and MaxHealth included. Plain fields are not
		// touched, so a later SecureInit would overwrite the sum.
		Health_s += other.Health_s; MaxHealth_s += other.MaxHealth_s; Speed_s += other.Speed_s; Armor_s += other.Armor_s;
		CriResist_s += other.CriResist_s; DamageReduceRatio_s += other.DamageReduceRatio_s; ElementalResist_s += other.ElementalResist_s;
		Critical_s += other.Critical_s; CriticalDagmageRatio_s += other.CriticalDagmageRatio_s; Piercing_s += other.Piercing_s;
		FinalDamageRatio_s += other.FinalDamageRatio_s; ElementalDamageProb_s += other.ElementalDamageProb_s; FireRate_s += other.FireRate_s;
		ReloadSpeed_s += other.ReloadSpeed_s; ReloadSpeedReduce_s += other.ReloadSpeedReduce_s; ItemDamagePower_s += other.ItemDamagePower_s;
		MagazineAdd_s += other.MagazineAdd_s; DamageAdd_s += other.DamageAdd_s; SkillCoolTimeReduce_s += other.SkillCoolTimeReduce_s;
		// Weights are not summed: an index is filled only while it is still 0, so the first
		// non-zero source wins. Starting from zeros, {0,5,0} and then {2,7,0} give {2,5,0}.
		if (other.DamageWeight_s != null)
			for (int i = 0; i < 3 && i < other.DamageWeight_s.Length; ++i)
				if (DamageWeight_s[i] == 0)
					DamageWeight_s[i] = other.DamageWeight_s[i];
	}

	public void Accumulate(Status[] others)
	{
		// others must not be null; null entries inside it are skipped by Accumulate's own check.
		foreach (Status other in others)
			Accumulate(other);
	}

	/// <summary>
	/// Adds each ability's value to the stat it names.
	/// </summary>
	public void ApplyAbility(Ability[] abilities)
	{
		foreach (Ability ability in abilities)
		{
			if (ability == null)
				continue;
			// The value is taken as a float once. Integer stats take it truncated toward zero, so
			// 2.9 adds 2 to Armor_s.
			float value = ability.Value_s;
			switch (ability.eAbility)
			{
				// Health raises current and maximum health by the same amount.
				case EAbilityType.Health: Health_s += value; MaxHealth_s += value; break;
				case EAbilityType.Armor: Armor_s += (int)value; break;
				case EAbilityType.Damage: DamageAdd_s += value; break;
				case EAbilityType.Critical: Critical_s += (int)value; break;
				case EAbilityType.CriticalDagmageRatio: CriticalDagmageRatio_s += value; break;
				case EAbilityType.CriResist: CriResist_s += (int)value; break;
				case EAbilityType.DamageReduceRatio: DamageReduceRatio_s += value; break;
				case EAbilityType.ElementResist: ElementalResist_s += value; break;
				case EAbilityType.ElementalDamageProb: ElementalDamageProb_s += value; break;
				case EAbilityType.FinalDamageRatio: FinalDamageRatio_s += value; break;
				case EAbilityType.FireRate: FireRate_s += value; break;
				case EAbilityType.ItemDamagePower: ItemDamagePower_s += value; break;
				case EAbilityType.MagazineAdd: MagazineAdd_s += (int)value; break;
				// Ability types without a case change nothing; ReloadSpeed_s, for one, has no
				// ability that reaches it.
				case EAbilityType.PiercingRatio: Piercing_s += (int)value; break;
				case EAbilityType.ReloadSpeedReduce: ReloadSpeedReduce_s += value; break;
				case EAbilityType.SkillCoolTimeReduce: SkillCoolTimeReduce_s += value; break;
				case EAbilityType.Speed: Speed_s += value; break;
			}
		}
	}
}
