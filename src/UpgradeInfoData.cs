/// <summary>
/// One level-up request: the item raised (master), the material spent on it (sub), how many and
/// the gold it costs.
/// </summary>
public class UpgradeInfoData
{
	public string strMasterItemCode;
	public long uMasterIsn;
	public string strSubItemCode;
	public long uSubIsn;
	public int iSubCount;
	public int iSpendGold;
}
