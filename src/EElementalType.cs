/// <summary>
/// Elemental types, with NONE as zero, followed by FIRE, ICE, ELEC and POISON.
/// </summary>
public enum EElementalType
{
	NONE,
	FIRE,
	ICE,
	ELEC,
	POISON
}
