/*
 * Six clan tiers from Bronze (0) to Master (5); Count is 6.
 */
namespace Assets.Scripts.Clan
{
	public enum eClanTier
	{
		Bronze,
		Silver,
		Gold,
		Platinum,
		Diamond,
		Master,
		Count
	}
}
