using System.Collections.Generic;
using ActorStateDefine;
using UnityEngine;

/// <summary>
/// A point of the level characters move between and take cover at. Each point links to the
/// points forward (one or more), backward, left and right of its facing; a move direction code
/// (0 forward, 1 left, 2 right, 3 back) picks a link. In indicator mode the links are shown
/// with lines and arrows and the directions turn with the way the player looks.
/// </summary>
[GameActorUsage(ActorPlacable.Placable)]
public class WayPoint : GameActor
{
	public WayPoint[] LinkForward = new WayPoint[0];
	public WayPoint LinkBackWard;
	public WayPoint LinkLeft;
	public WayPoint LinkRight;

	public EWayPointCoverStyle coverStyle = EWayPointCoverStyle.stand;
	public EWayPointCoverDirectionStyle coverDirection = EWayPointCoverDirectionStyle.Center;
	public bool Usable = true;
	// Points players may use; the others are only for AI characters.
	public bool PlayerUse = true;
	// Points out of the enemies' fire, where AIs go to recover.
	public bool safeZone;
	public bool JumpEnable;
	// Enemies further round than this from the facing count as behind the cover.
	public float inverseBackAngle = 110f;

	public bool bIndigator;
	public LineRenderer indigatorLinRender;
	public NaviArrow naviArrow;
	public Color indigatorColor = Color.white;
	public Color indigatorBaseColor = Color.yellow;

	private readonly List<GameActor> _occupants = new List<GameActor>();

	public bool IsOccupied
	{
		get
		{
			_occupants.RemoveAll(actor => actor == null || actor.IsDead());
			return _occupants.Count > 0;
		}
	}

	public void OnEnterActor(GameActor actor)
	{
		if (!_occupants.Contains(actor))
			_occupants.Add(actor);
	}

	public void OnLeaveActor(GameActor actor)
	{
		_occupants.Remove(actor);
	}

	// Every point linked to this one, in the order forward, back, left, right.
	public WayPoint[] LinkWayPoints()
	{
		List<WayPoint> links = new List<WayPoint>();
		if (LinkForward != null)
		{
			foreach (WayPoint wp in LinkForward)
			{
				if (wp != null)
					links.Add(wp);
			}
		}
		if (LinkBackWard != null)
			links.Add(LinkBackWard);
		if (LinkLeft != null)
			links.Add(LinkLeft);
		if (LinkRight != null)
			links.Add(LinkRight);
		return links.ToArray();
	}

	/// <summary>
	/// The linked point in a move direction. Facing against the point (bInverse) swaps forward
	/// with back and left with right; of several forward links the one closest to the view wins.
	/// </summary>
	public WayPoint GetWayPoint(int direction, Vector3 viewDir, bool bInverse = false, bool bUsableOnly = false)
	{
		if (bInverse)
			direction = _OppositeDirection(direction);
		WayPoint result = null;
		switch (direction)
		{
			case 0:
				result = _ClosestToView(LinkForward, viewDir, bUsableOnly);
				break;
			case 1:
				result = LinkLeft;
				break;
			case 2:
				result = LinkRight;
				break;
			case 3:
				result = LinkBackWard;
				break;
		}
		if (result != null && bUsableOnly && !result.Usable)
			return null;
		return result;
	}

	/// <summary>
	/// The linked point in a move direction, with the directions turned so that forward is where
	/// the player looks (baseDir), for a team's use.
	/// </summary>
	public WayPoint GetWayPointIndigatorMode(int direction, EWayPointLinkDir baseDir, int teamID)
	{
		WayPoint result = _GetLink(_TurnDirection(direction, baseDir), forward);
		if (result == null || !result.Usable || (result.TeamID != -1 && result.TeamID != teamID))
			return null;
		return result;
	}

	/// <summary>
	/// Which of the point's sides the view points to, against the point's facing.
	/// </summary>
	public EWayPointLinkDir GetBaseWayPoint(Vector3 viewDir, Vector3 forwardDir)
	{
		float angle = _FlatAngle(forwardDir, viewDir);
		if (angle > -45f && angle <= 45f)
			return EWayPointLinkDir.Forward;
		if (angle > 45f && angle <= 135f)
			return EWayPointLinkDir.Right;
		if (angle > -135f && angle <= -45f)
			return EWayPointLinkDir.Left;
		return EWayPointLinkDir.BackWard;
	}

	// True when the view has turned more than a right angle away from the cover's facing.
	public bool CheckInverse(Vector3 viewDir, Vector3 forwardDir)
	{
		return Mathf.Abs(_FlatAngle(forwardDir, viewDir)) > 90f;
	}

	public WayPoint GetRandomWayPoint(bool bOnlyPlayerUse)
	{
		List<WayPoint> candidates = new List<WayPoint>();
		foreach (WayPoint wp in LinkWayPoints())
		{
			if (wp.Usable && (!bOnlyPlayerUse || wp.PlayerUse))
				candidates.Add(wp);
		}
		return candidates.Count > 0 ? candidates[Random.Range(0, candidates.Count)] : null;
	}

	// The link the player looks toward is drawn in the base colour, the others in the normal one.
	public void SetColorIndigatorToLink(EWayPointLinkDir baseDir)
	{
		WayPoint baseLink = _GetLink(baseDir, forward);
		foreach (WayPoint wp in LinkWayPoints())
		{
			if (wp.indigatorLinRender != null)
				wp.indigatorLinRender.material.color = wp == baseLink ? indigatorBaseColor : indigatorColor;
		}
	}

	// Shows or hides the lines and arrows to the points a team may move to from here.
	public void CallDrawIndigatorOnOffToLink(bool bOn, int teamID)
	{
		foreach (WayPoint wp in LinkWayPoints())
		{
			bool bShow = bOn && wp.Usable && (wp.TeamID == -1 || wp.TeamID == teamID);
			wp.bIndigator = bShow;
			if (wp.indigatorLinRender != null)
			{
				wp.indigatorLinRender.enabled = bShow;
				if (bShow)
				{
					wp.indigatorLinRender.positionCount = 2;
					wp.indigatorLinRender.SetPosition(0, position);
					wp.indigatorLinRender.SetPosition(1, wp.position);
				}
			}
			if (wp.naviArrow != null)
				wp.naviArrow.PlayOnOff(bShow, false);
		}
	}

	private static int _OppositeDirection(int direction)
	{
		return 3 - direction;
	}

	// Direction codes turned by the side the player looks to.
	private static EWayPointLinkDir _TurnDirection(int direction, EWayPointLinkDir baseDir)
	{
		EWayPointLinkDir[] clockwise = { EWayPointLinkDir.Forward, EWayPointLinkDir.Right, EWayPointLinkDir.BackWard, EWayPointLinkDir.Left };
		int[] turnOfCode = { 0, 3, 1, 2 };
		if (direction < 0 || direction >= turnOfCode.Length)
			return EWayPointLinkDir.None;
		int baseTurn = baseDir == EWayPointLinkDir.None ? 0 : System.Array.IndexOf(clockwise, baseDir);
		return clockwise[(turnOfCode[direction] + baseTurn) % clockwise.Length];
	}

	private WayPoint _GetLink(EWayPointLinkDir dir, Vector3 viewDir)
	{
		switch (dir)
		{
			case EWayPointLinkDir.Forward:
				return _ClosestToView(LinkForward, viewDir, false);
			case EWayPointLinkDir.BackWard:
				return LinkBackWard;
			case EWayPointLinkDir.Left:
				return LinkLeft;
			case EWayPointLinkDir.Right:
				return LinkRight;
		}
		return null;
	}

	private WayPoint _ClosestToView(WayPoint[] links, Vector3 viewDir, bool bUsableOnly)
	{
		WayPoint result = null;
		float best = float.MaxValue;
		if (links == null)
			return null;
		foreach (WayPoint wp in links)
		{
			if (wp == null || (bUsableOnly && !wp.Usable))
				continue;
			float angle = Mathf.Abs(_FlatAngle(viewDir, wp.position - position));
			if (angle < best)
			{
				best = angle;
				result = wp;
			}
		}
		return result;
	}

	// Signed angle from one direction to another on the ground plane, clockwise positive.
	private static float _FlatAngle(Vector3 from, Vector3 to)
	{
		from.y = 0f;
		to.y = 0f;
		return Vector3.SignedAngle(from, to, Vector3.up);
	}
}
