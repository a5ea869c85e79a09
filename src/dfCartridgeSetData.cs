using System;

/// <summary>
/// Set bonus row: the ability a cartridge set adds for a number of equipped pieces.
/// </summary>
[Serializable]
public class dfCartridgeSetData : dfFactoryItemBase
{
	public string SetName;
	public EAbilityType AbilityType;
	public float Value;
}
