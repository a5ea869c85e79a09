namespace Assets.Scripts.User
{
	/// <summary>
	/// A reward waiting for the user from a push notification, claimed by reward_idx.
	/// </summary>
	public class stFTT_PushRewardInfo
	{
		public int reward_idx;
		public string itemcode = string.Empty;
		public int give_count;

		public void SetData(WebProcessor.JSResult result, int index)
		{
			reward_idx = result.GetValue<int>("reward_idx", index);
			itemcode = result.GetValue("itemcode", index);
			give_count = result.GetValue<int>("give_count", index);
		}
	}
}
