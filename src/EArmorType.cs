/// <summary>
/// Armor types; Human is the only and default value.
/// </summary>
public enum EArmorType
{
	Human
}
