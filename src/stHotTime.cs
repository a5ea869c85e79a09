using System;

/// <summary>
/// A hot-time event: which stage or mode (stage_id) gets extra exp/gold (percent) or plays
/// between startdate and enddate.
/// </summary>
public class stHotTime
{
	public int stage_id;
	public int up_exp;
	public int up_gold;
	public int up_count;
	public DateTime startdate;
	public DateTime enddate;

	public void SetItem(WebProcessor.JSResult result, int index)
	{
		stage_id = result.GetValue<int>("stage_id", index);
		up_exp = result.GetValue<int>("up_exp", index);
		up_gold = result.GetValue<int>("up_gold", index);
		up_count = result.GetValue<int>("up_count", index);
		startdate = result.GetDateTime("startdate", index);
		enddate = result.GetDateTime("enddate", index);
	}
}
