/*
 * Eight rank tiers from Bronze (0) to Ranker (7); Count is 8.
 */
namespace Assets.Scripts.User
{
	public enum eRankTier
	{
		Bronze,
		Silver,
		Gold,
		Platinum,
		Diamond,
		Master,
		GrandMaster,
		Ranker,
		Count
	}
}
