using System;
using Assets.Scripts.User;
using UnityEngine;

/// <summary>
/// Where a player of a team (and slot) enters the match or comes back. A start registers with
/// its team; the team hands starts out in name order. A start may lead the player to a waypoint
/// and may hold the camera still.
/// </summary>
[GameActorUsage(ActorPlacable.Placable)]
public class PlayerStart : GameActor, IComparable<PlayerStart>
{
	public UserSlotType SlotType = UserSlotType.Master;
	public WayPoint waypointToMove;
	public bool DisableRotateCamera;

	// A start is not a member of its team, only one of its starts.
	public override void SetTeam(TeamInfo info)
	{
		teamInfo = info;
		TeamID = info.iTeamID;
		info.AddPlayerStart(this);
	}

	// The waypoint the start leads to may sit under it.
	public void SetChildInfomation()
	{
		if (waypointToMove == null)
			waypointToMove = GetComponentInChildren<WayPoint>();
	}

	public int CompareTo(PlayerStart other)
	{
		return other == null ? 1 : string.CompareOrdinal(name, other.name);
	}
}
