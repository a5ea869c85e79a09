/// <summary>
/// Plays left in one act (play type) today.
/// </summary>
public class ActPlayInfo
{
	public int play_type;
	public int play_count;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		play_type = result.GetValue<int>("play_type", index);
		play_count = result.GetValue<int>("play_count", index);
	}
}
