/// <summary>
/// Weapon classes; None is set to -1, so Assault is zero.
/// </summary>
public enum EWeaponType
{
	None = -1,
	Assault,
	Machinegun,
	Sniper,
	Rocket,
	Shotgun
}
