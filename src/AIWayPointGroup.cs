using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The points an AI character walks through, in order. Unless set by hand they are the group's
/// child transforms.
/// </summary>
[GameActorUsage(ActorPlacable.Placable)]
public class AIWayPointGroup : GameActor
{
	public Transform[] WayPointTransforms = new Transform[0];

	public override void AwakeActor()
	{
		base.AwakeActor();
		if (WayPointTransforms != null && WayPointTransforms.Length > 0)
			return;
		List<Transform> points = new List<Transform>();
		foreach (Transform child in transform)
			points.Add(child);
		WayPointTransforms = points.ToArray();
	}
}
