/*
 * Selects what to clear: the weapon inventory, the item inventory, or both.
 */
namespace Assets.Scripts.User
{
	public enum InvenDataClearType
	{
		Clear_WeaponInven,
		Clear_ItemInven,
		Clear_All
	}
}
