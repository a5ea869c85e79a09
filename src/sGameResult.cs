/// <summary>
/// Per-player result: nickname, team id, and kill, death and assist counts stored as bytes, 0 to
/// 255.
/// </summary>
public struct sGameResult
{
	public string nickname;
	public int teamID;
	public byte kill;
	public byte death;
	public byte assist;
}
