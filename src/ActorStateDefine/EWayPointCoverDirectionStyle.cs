/*
 * Which side of a cover waypoint an actor takes: centre, left or right.
 */
namespace ActorStateDefine
{
	public enum EWayPointCoverDirectionStyle
	{
		Center,
		Left,
		Right
	}
}
