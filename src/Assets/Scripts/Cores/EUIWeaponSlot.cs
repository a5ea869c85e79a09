namespace Assets.Scripts.Cores
{
	/// <summary>
	/// The weapon slot a lobby page shows or changes. SlotA and SlotB index the pages' per-slot
	/// arrays (MainWeaponInven's slot names, PopWeaponInven's slot panels), so they are 0 and 1.
	/// </summary>
	public enum EUIWeaponSlot
	{
		None = -1,
		SlotA,
		SlotB,
	}
}
