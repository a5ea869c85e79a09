/// <summary>
/// A user of the top-100 ranking, with the clan looked up for them afterwards.
/// </summary>
public class RankingUserInfo
{
	public long usn;
	public string nick = string.Empty;
	public int ranking;
	public int score;
	public string clan_name = string.Empty;
	public int clan_mark;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		usn = result.GetValue<long>("usn", index);
		nick = result.GetValue("nick", index);
		ranking = result.GetValue<int>("ranking", index);
		score = result.GetValue<int>("score", index);
	}

	public void SetDataEx(WebProcessor.JSResult result, int index)
	{
		clan_name = result.GetValue("clan_name", index);
		clan_mark = result.GetValue<int>("clan_mark", index);
	}
}
