/*
 * Posture at a cover waypoint: standing or sitting.
 */
namespace ActorStateDefine
{
	public enum EWayPointCoverStyle
	{
		stand,
		sit
	}
}
