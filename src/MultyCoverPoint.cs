/// <summary>
/// A cover point shared by several characters at once; arriving characters turn to its
/// facing at once instead of over time.
/// </summary>
[GameActorUsage(ActorPlacable.Placable)]
public class MultyCoverPoint : CoverPoint
{
}
