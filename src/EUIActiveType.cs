/// <summary>
/// The HUD parts GameUI shows, hides or fades as a group.
/// </summary>
public enum EUIActiveType
{
	All_Control,
	WeaponTab,
	ChangeWeaponSlot,
	Control,
	Skill,
	Aim,
	Root_Main,
	Root_All,
}
