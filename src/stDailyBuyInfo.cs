using System;

/// <summary>
/// How many of a shop item the user has bought, and when last.
/// </summary>
public class stDailyBuyInfo
{
	public int itemid;
	public int buy_count;
	public DateTime buy_date;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		itemid = result.GetValue<int>("itemid", index);
		buy_count = result.GetValue<int>("buy_count", index);
		buy_date = result.GetDateTime("buy_date", index);
	}
}
