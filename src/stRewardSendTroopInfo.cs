/// <summary>
/// The item given for a finished dispatch.
/// </summary>
public class stRewardSendTroopInfo
{
	public int itemID;
	public int give_count;

	public void SetItem(WebProcessor.JSResult result)
	{
		itemID = result.GetValue<int>("itemid");
		give_count = result.GetValue<int>("give_count");
	}
}
