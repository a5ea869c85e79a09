/// <summary>
/// Currency of a shop row's iSellType; WON (3) is a paid product of the device's market.
/// </summary>
public enum SELLTYPE
{
	NONE,
	GOLD,
	GREEO,
	WON,
	POINT,
}
