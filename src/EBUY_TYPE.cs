/// <summary>
/// Levels of an item's buy_limit that the lobby announces when the item is obtained.
/// </summary>
public enum EBUY_TYPE
{
	NONE,
	FIX,
	EPIC,
}
