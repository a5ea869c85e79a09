using System;

/// <summary>
/// One event mission the server runs now: its window and the count that clears it.
/// </summary>
public class EventMissionInfo
{
	public int event_no;
	public int mission_no;
	public int clear_Count;
	public DateTime startDate;
	public DateTime endDate;

	/// <summary>
	/// Packed like EventMissionData.mission_Key, event_no * 100 + mission_no.
	/// </summary>
	public int mission_Key
	{
		get { return event_no * 100 + mission_no; }
	}

	public void SetData(WebProcessor.JSResult result, int index)
	{
		event_no = result.GetValue<int>("event_idx", index);
		mission_no = result.GetValue<int>("mission_idx", index);
		clear_Count = result.GetValue<int>("clear_count", index);
		startDate = result.GetDateTime("start_date", index);
		endDate = result.GetDateTime("end_date", index);
	}
}
