/// <summary>
/// An item the server has just given (bought, drawn, claimed); itemType "A" is a weapon.
/// </summary>
public class NewItemInfo
{
	public long isn;
	public string itemCode = string.Empty;
	public string itemType = string.Empty;
	public int use_cnt;
	public int cgrade;

	public void SetData(WebProcessor.JSResult result, int index = 0)
	{
		isn = result.GetValue<long>("isn", index);
		itemCode = result.GetValue("itemcode", index);
		itemType = result.GetValue("itemtype", index);
		use_cnt = result.GetValue<int>("use_cnt", index);
		cgrade = result.GetValue<int>("cgrade", index);
	}
}
