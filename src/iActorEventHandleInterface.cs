/*
 * Implementers receive each ActorEvent passed to them through OnActorEvent.
 */
using UnityEngine;

public interface iActorEventHandleInterface
{
	void OnActorEvent(ActorEvent actorEvent);
}
