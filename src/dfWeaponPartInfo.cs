/*
 * Describes a weapon part with one row of three abilities per level. hasAbilities and
 * GetAbilityValues take a 1-based level clamped to the last row. SecureInit calls InitAbility on
 * every non-null ability and skips null rows and entries.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class WeaponPartData
{
	public const int AbilityCount = 3;
	
	public WeaponPartData()
	{
		Abilities = new Ability[]{new Ability(), new Ability(), new Ability()};
	}
	
	public Ability[]		Abilities					= new Ability[] { new Ability(), new Ability(), new Ability() };


}

public class dfWeaponPartInfo : dfFactoryItemBase
{
	public string	ItemCode;
	
	public string	PartName;
	public string	ImageName;
	
	public WeaponPartData[]	PartData = new WeaponPartData[]{};

	public dfWeaponPartInfo()
	{
	}

	public bool		hasAbilities(int Level)
	{
		if( Level < 1 )
			return false;
		
		// With 5 rows, level 8 reads row index 4; levels of 0 or less have already returned false.
		Level = Mathf.Min(Level,PartData.Length);
		
		if ( PartData[Level-1].Abilities == null)
        {
            return false;
        }

        return PartData[Level-1].Abilities.Length > 0;
	}

	public Ability[]	GetAbilityValues(int Level)
	{
		// Returns an empty array, not null, for levels below 1, so callers can loop over the
		// result directly.
		if( Level < 1 )
			return new Ability[]{};
		
		Level = Mathf.Min(Level,PartData.Length);
		
		return PartData[Level-1].Abilities;
	}

	public override void SecureInit()
	{
		for(int n=0;n<PartData.Length;++n)
		{
			if ( PartData[n] == null)
			{
				continue;
			}

			for(int i=0;i<PartData[n].Abilities.Length;++i)
			{
				if (PartData[n].Abilities[i] == null)
				{
					continue;
				}

				PartData[n].Abilities[i].InitAbility();
			}
		}
	}
}
