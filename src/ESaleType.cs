/// <summary>
/// What the sale popup sells.
/// </summary>
public enum ESaleType
{
	None,
	Weapon,
}
