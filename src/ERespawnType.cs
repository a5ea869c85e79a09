/// <summary>
/// Respawn position types, with PlayerStart as the zero default.
/// </summary>
public enum ERespawnType
{
	PlayerStart,
	PlayerStart_Fixed,
	PlayerStart_Team_Random,
	PlayerStart_FFA_Safezone,
	NearWaypoint,
	DeadPosition
}
