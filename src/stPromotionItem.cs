/// <summary>
/// A promotion popup for a store item: where it shows (view_type), when (valid_f, jewel limit,
/// chance in percent, hours between showings) and its banner.
/// </summary>
public class stPromotionItem
{
	public int itemid;
	public string pid = string.Empty;
	public bool valid_f;
	public int view_type;
	public int view_rate;
	public long view_limit_jewel;
	public int view_interval_time_buy;
	public string image_url = string.Empty;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		itemid = result.GetValue<int>("itemid", index);
		pid = result.GetValue("pid", index);
		valid_f = result.GetValue("valid_f", index) == "Y";
		view_type = result.GetValue<int>("view_type", index);
		view_rate = result.GetValue<int>("view_rate", index);
		view_limit_jewel = result.GetValue<long>("view_limit_jewel", index);
		view_interval_time_buy = result.GetValue<int>("view_interval_time_buy", index);
		image_url = result.GetValue("image_url", index);
	}
}
