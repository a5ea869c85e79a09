/*
 * Current and previous ranking periods; Unknown is 0 and Count is 5.
 */
namespace Assets.Scripts.Clan
{
	public enum eClanRankingType
	{
		Unknown,
		Weekly,
		Season,
		PreWeekly,
		PreSeason,
		Count
	}
}
