/*
 * Clan join policies Closed, Free and Approval; Count equals 3.
 */
namespace Assets.Scripts.Clan
{
	public enum eClanJoinType
	{
		Closed,
		Free,
		Approval,
		Count
	}
}
