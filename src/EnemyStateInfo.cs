/// <summary>
/// What an AI sees of one enemy when it thinks: who, how far, where it stands and whether it is
/// attacking, moving, between attacks, a boss or behind an obstacle.
/// </summary>
public class EnemyStateInfo
{
	public GameCharacter gameChar;
	public WayPoint wp;
	public float distance;
	public bool bAttacking;
	public bool bMoving;
	public bool bCoolTiming;
	public bool bBoss;
	public bool bObstacle;
}
