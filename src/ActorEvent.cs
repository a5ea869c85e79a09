using UnityEngine;

/// <summary>
/// An event sent between actors and to the registered listeners: its id, who sent and caused it,
/// and a few values whose meaning depends on the id.
/// </summary>
public class ActorEvent
{
	public EActorEvent eEventID;
	public GameActor senderActor;
	public GameActor instigator;
	public GameActor actorVar1;
	public GameActor actorVar2;
	public float floatVar1;
	public int intVar1;
	public Vector3 vectorVar1;

	public ActorEvent()
	{
	}

	public ActorEvent(EActorEvent eventID)
	{
		eEventID = eventID;
	}

	public void Clear()
	{
		eEventID = default(EActorEvent);
		senderActor = null;
		instigator = null;
		actorVar1 = null;
		actorVar2 = null;
		floatVar1 = 0.0f;
		intVar1 = 0;
		vectorVar1 = Vector3.zero;
	}
}
