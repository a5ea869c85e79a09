using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One stat bonus of an armor, a weapon part or a cartridge: which stat and by how much.
/// </summary>
[Serializable]
public class Ability
{
	public EAbilityType eAbility = EAbilityType.None;
	public float Value;
	[NonSerialized]
	public ObscuredFloat Value_s;

	public void InitAbility()
	{
		Value_s = Value;
	}
}
