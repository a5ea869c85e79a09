/*
 * Reads one attendance-calendar row from a server result: counts and level, the reward item code
 * and its count, an end flag, and the start and end dates.
 */
using System;

/// <summary>
/// One day of the attendance calendar: its reward and whether it has been attended (1).
/// </summary>
public class AttendanceInfo
{
	public int attendance_count;
	public int attended;
	public int user_level;
	public string give_itemcode = string.Empty;
	public int give_count;
	public char end_f = 'N';
	public DateTime startdate;
	public DateTime enddate;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		attendance_count = result.GetValue<int>("attendance_count", index);
		attended = result.GetValue<int>("attended", index);
		user_level = result.GetValue<int>("user_level", index);
		give_itemcode = result.GetValue("give_itemcode", index);
		give_count = result.GetValue<int>("give_count", index);
		string end = result.GetValue("end_f", index);
		// An empty flag falls back to 'N'; otherwise only the first character is kept.
		end_f = string.IsNullOrEmpty(end) ? 'N' : end[0];
		startdate = result.GetDateTime("startdate", index);
		enddate = result.GetDateTime("enddate", index);
	}
}
