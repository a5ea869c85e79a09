/// <summary>
/// Weapon slots: None, Primary or Secondary.
/// </summary>
public enum EWeaponSlot
{
	None,
	Primary,
	Secondary
}
