/*
 * Direction of a link between waypoints; None is the zero default.
 */
namespace ActorStateDefine
{
	public enum EWayPointLinkDir
	{
		None,
		Forward,
		BackWard,
		Left,
		Right
	}
}
