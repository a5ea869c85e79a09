/// <summary>
/// Shop table row of plain fields with no behaviour; sale dates stay as strings, the price is a
/// float, and iSellPlace starts as three zeros.
/// </summary>
public class dfShopInfo : dfFactoryItemBase
{
	public int		iSellNulber;
	public string	strItemCode;
	public string	strImageName;
	public int		iGunStar;
	public int		iItemCount;
	public int		iSellType;
	public float	iSellPrice;
	public string	strSaleStartDate;
	public string	strSaleEndDate;
	public int		iSellCondition;
	public int		iSellCount;
	public int		iAttCondition;
	public int		iAttValue;
	public float	fSaleRate;
	public int		iGachaCondition;
	public int		iGachaCount;
	public string	strProductID;
	public int		market_code;
	public int[]	iSellPlace = new int[3];
}
