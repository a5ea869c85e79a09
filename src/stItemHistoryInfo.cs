using System;

/// <summary>
/// One entry of the user's item history.
/// </summary>
public class stItemHistoryInfo
{
	public string itemcode = string.Empty;
	public int item_count;
	public DateTime regdate;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		itemcode = result.GetValue("itemcode", index);
		item_count = result.GetValue<int>("item_count", index);
		regdate = result.GetDateTime("regdate", index);
	}
}
