/*
 * Reads one inventory item row from a server result, including its use count and validity dates.
 */
using System;

/// <summary>
/// One stack of consumable/usable items in the user's inventory.
/// </summary>
public class ItemInven
{
	public long isn;
	public string itemCode = string.Empty;
	public int factoryIndex;
	public int use_cnt;
	public DateTime startdate_datetime;
	public DateTime endDate_dateTime;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		isn = result.GetValue<long>("isn", index);
		itemCode = result.GetValue("itemcode", index);
		// factoryIndex is parsed from the item code after its first two characters, so "AB1234"
		// gives 1234. A code of two or fewer characters, or a rest that is not numeric, leaves 0.
		int.TryParse(itemCode.Length > 2 ? itemCode.Substring(2) : string.Empty, out factoryIndex);
		use_cnt = result.GetValue<int>("use_cnt", index);
		startdate_datetime = result.GetDateTime("startdate", index);
		endDate_dateTime = result.GetDateTime("enddate", index);
	}
}
