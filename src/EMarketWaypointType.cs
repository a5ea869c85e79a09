/// <summary>
/// What a waypoint of the market scene stands for; set per object.
/// </summary>
public enum EMarketWaypointType
{
	None
}
