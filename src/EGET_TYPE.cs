/// <summary>
/// How an announced item was obtained.
/// </summary>
public enum EGET_TYPE
{
	GACHA,
	SHOP,
}
