/// <summary>
/// What an actor's inventory entry is.
/// </summary>
public enum EUserInventoryType
{
	None,
	Weapon,
	Item
}
