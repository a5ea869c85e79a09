using System;

/// <summary>
/// A GM announcement shown in the lobby between startTime and endTime.
/// </summary>
public class NoticeInfo
{
	public uint index;
	public DateTime startTime;
	public DateTime endTime;
	public string msg = string.Empty;

	public void SetData(uint _index, DateTime _startTime, DateTime _endTime, string _msg)
	{
		index = _index;
		startTime = _startTime;
		endTime = _endTime;
		msg = _msg;
	}
}
