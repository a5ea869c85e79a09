/// <summary>
/// A local notification to schedule: its id, the delay in seconds (as text) and the message.
/// </summary>
public class LocalPushData
{
	public eLocalPushIDs id;
	public string time;
	public string message;

	public LocalPushData(eLocalPushIDs _id, string _time, string _message)
	{
		id = _id;
		time = _time;
		message = _message;
	}
}
