/*
 * Keeps a static map from event id to a list of handlers. RegisterListener adds a handler once per
 * id, and OnActorEvent calls every handler for the event's id in the order they registered. Init
 * empties the whole map, so handlers must register after it.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Cores
{
	/// <summary>
	/// Hands broadcast actor events to the handlers registered for their id.
	/// </summary>
	public static class ActorEventListener
	{
		private static readonly Dictionary<EActorEvent, List<iActorEventHandleInterface>> _listeners = new Dictionary<EActorEvent, List<iActorEventHandleInterface>>();

		public static void Init()
		{
			_listeners.Clear();
		}

		public static void RegisterListener(EActorEvent eventID, iActorEventHandleInterface handler)
		{
			List<iActorEventHandleInterface> list;
			if (!_listeners.TryGetValue(eventID, out list))
			{
				list = new List<iActorEventHandleInterface>();
				_listeners.Add(eventID, list);
			}
			// A repeated registration is ignored, so a handler runs at most once per event.
			if (!list.Contains(handler))
				list.Add(handler);
		}

		public static void OnActorEvent(EActorEvent eventID)
		{
			OnActorEvent(new ActorEvent(eventID));
		}

		public static void OnActorEvent(ActorEvent actorEvent)
		{
			List<iActorEventHandleInterface> list;
			if (actorEvent == null || !_listeners.TryGetValue(actorEvent.eEventID, out list))
				return;
			foreach (iActorEventHandleInterface handler in list.ToArray())
				handler.OnActorEvent(actorEvent);
		}
	}
}
