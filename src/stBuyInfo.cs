/// <summary>
/// The purchase being made: what, how many, for how much, and the market product for paid items.
/// </summary>
public class stBuyInfo
{
	public string itemName;
	public int iItemIndex;
	public int iItemCount;
	public float iSellPrice;
	public string strProductID;
	public int marketCode;

	public stBuyInfo(string _itemName, int _itemIndex, int _itemCount, float _sellPrice, string _productID, int _marketCode)
	{
		itemName = _itemName;
		iItemIndex = _itemIndex;
		iItemCount = _itemCount;
		iSellPrice = _sellPrice;
		strProductID = _productID ?? string.Empty;
		marketCode = _marketCode;
	}
}
