/// <summary>
/// One item the server gave for a claimed mission.
/// </summary>
public class st_MissionRewardData
{
	public long visn;
	public string vitemcode = string.Empty;
	public int vgive_count;

	public void SetData(WebProcessor.JSResult result, int index)
	{
		visn = result.GetValue<long>("isn", index);
		vitemcode = result.GetValue("vitemcode", index);
		vgive_count = result.GetValue<int>("vgive_count", index);
	}
}
