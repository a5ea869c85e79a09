namespace Assets.Scripts.Utility
{
	/// <summary>
	/// The two sides of a team match, as the team id the game server sends.
	/// </summary>
	public enum eTeam
	{
		A = 0,
		B = 1,
	}
}
