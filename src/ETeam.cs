/// <summary>
/// A match side as the win/lose packets carry it; the values match eTeam.
/// </summary>
public enum ETeam
{
	A = 0,
	B = 1
}
