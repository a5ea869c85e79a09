/// <summary>
/// One row of a match result: the item given (if any) and, on the first row, exp and gold.
/// </summary>
public class ItemReward
{
	public long isn;
	public string itemcode = string.Empty;
	public int give_count;
	public int give_exp;
	public int give_gold;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		isn = result.GetValue<long>("isn", index);
		itemcode = result.GetValue("itemcode", index);
		give_count = result.GetValue<int>("give_count", index);
		give_exp = result.GetValue<int>("give_exp", index);
		give_gold = result.GetValue<int>("give_gold", index);
	}

	/// <summary>
	/// The given item as an inventory entry, or null when the row gives no item.
	/// </summary>
	public ItemInven MakeItemInven()
	{
		if (string.IsNullOrEmpty(itemcode) || give_count <= 0)
		{
			return null;
		}

		ItemInven item = new ItemInven();
		item.isn = isn;
		item.itemCode = itemcode;
		int.TryParse(itemcode.Length > 2 ? itemcode.Substring(2) : string.Empty, out item.factoryIndex);
		item.use_cnt = give_count;
		return item;
	}
}
