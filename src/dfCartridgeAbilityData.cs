using System;

/// <summary>
/// Ability value a cartridge of a grade and level adds.
/// </summary>
[Serializable]
public class dfCartridgeAbilityData : dfFactoryItemBase
{
	public float Value;
}
