/// <summary>
/// Projectile types, with UnLockType as the zero default.
/// </summary>
public enum EProjectileType
{
	UnLockType,
	LockType,
	ScrewType,
	ScrewTypeFree,
	ScrewTypeCanon,
	Grenade,
	Canon,
	Bomb,
	Bot_Missile
}
