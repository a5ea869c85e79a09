using System;

/// <summary>
/// Marks whether an actor class may be placed in a level by hand.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class GameActorUsageAttribute : Attribute
{
	public ActorPlacable placable;

	public GameActorUsageAttribute(ActorPlacable placable)
	{
		this.placable = placable;
	}
}
