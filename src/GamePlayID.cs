/// <summary>
/// The id the web server gives a match when it starts; the result is reported under it.
/// </summary>
public class GamePlayID
{
	public int gameplay_id;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		gameplay_id = result.GetValue<int>("gameplay_id", index);
	}
}
