/*
 * Kinds of clan history entries; Count, at 9, is one past the last kind.
 */
namespace Assets.Scripts.Clan
{
	public enum eClanHistoryEvent
	{
		Master_Changed,
		Admin_Changed,
		Join,
		Leave,
		Kick,
		Tier_Upgrade,
		Admin1_Changed,
		Admin2_Changed,
		Admin3_Changed,
		Count
	}
}
