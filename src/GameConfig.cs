public static class GameConfig
{
	/// <summary>
	/// Team ids: the two player sides, then the AI sides of co-op play.
	/// </summary>
	public enum Team
	{
		A = 0,
		B = 1,
		AIEnemy = 2,
		AIAlly = 3
	}
}
