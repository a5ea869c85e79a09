public enum EWeaponType
{
	Assault,
	Sniper,
	Rocket,
	Shotgun,
	Machinegun,
	None
}
