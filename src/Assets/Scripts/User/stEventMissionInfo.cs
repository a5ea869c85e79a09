namespace Assets.Scripts.User
{
	/// <summary>
	/// The user's progress in one mission of an event, as the server keeps it.
	/// </summary>
	public class stEventMissionInfo
	{
		public int event_no;
		public int mission_no;
		public int clear_value;
		public bool give_item_f;

		public void SetData(WebProcessor.JSResult result, int index)
		{
			event_no = result.GetValue<int>("event_no", index);
			mission_no = result.GetValue<int>("mission_no", index);
			clear_value = result.GetValue<int>("clear_value", index);
			give_item_f = result.GetValue("give_item_f", index) == "Y";
		}
	}
}
