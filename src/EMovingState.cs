/// <summary>
/// Actor movement states, with None as zero and Dead last.
/// </summary>
public enum EMovingState
{
	None,
	Idle,
	MoveWayPoint,
	CoverMove,
	MoveToLocation,
	Dead
}
