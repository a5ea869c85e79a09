/// <summary>
/// Four price currencies; TYPE_COUNT, at 4, follows TYPE_FRIENDSHIP.
/// </summary>
public enum eSellType
{
	TYPE_GOLD,
	TYPE_JEWELRY,
	TYPE_CASH,
	TYPE_FRIENDSHIP,
	TYPE_COUNT
}
