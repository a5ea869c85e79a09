/*
 * Clan roles from Member (0) to Admin3 (5); Count is 6.
 */
namespace Assets.Scripts.Clan
{
	public enum eClanPosition
	{
		Member,
		Admin,
		Master,
		Admin1,
		Admin2,
		Admin3,
		Count
	}
}
