/*
 * Per-player stat kinds kill to death; Count is 4, one past death.
 */
namespace Assets.Scripts.User
{
	public enum eData
	{
		kill,
		assist,
		headShot,
		death,
		Count
	}
}
