/// <summary>
/// How many of one kind of enemy (by factory index) the player killed in a match.
/// </summary>
public class KillResult
{
	public int factoryIndex;
	public int killCount;
}
