/// <summary>
/// Team ids of characters; the players' side is team A.
/// </summary>
public static class ECharacterTeamId
{
	public const int PLAYER = 0;
}
