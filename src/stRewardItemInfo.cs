/// <summary>
/// An item and count shown in a reward list.
/// </summary>
public class stRewardItemInfo
{
	public string itemCode;
	public int itemCnt;
}
