/// <summary>
/// The user's PvP totals.
/// </summary>
public class PvPHistoryInfo
{
	public int win_count;
	public int lose_count;
	public int kill_count;
	public int death_count;
}
