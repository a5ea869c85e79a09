/// <summary>
/// A waypoint with cover; while a character covers here its view turns only as far as the
/// cover allows.
/// </summary>
[GameActorUsage(ActorPlacable.Placable)]
public class CoverPoint : WayPoint
{
	public RotatorConstraint cameraConstraint = new RotatorConstraint();
}
