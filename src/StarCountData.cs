/// <summary>
/// The best clear rate (stars) of one stage.
/// </summary>
public class StarCountData
{
	public int game_type;
	public int clear_rate;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		game_type = result.GetValue<int>("game_type", index);
		clear_rate = result.GetValue<int>("clear_rate", index);
	}
}
