namespace Assets.Scripts.GameNetwork
{
	/// <summary>
	/// Team ids as the game server sends them; also the index into GameInfo.teamInfos.
	/// </summary>
	public enum eTEAM_ID
	{
		RED = 0,
		BLUE = 1,
	}
}
