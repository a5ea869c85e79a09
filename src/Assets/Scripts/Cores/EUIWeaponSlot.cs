namespace Assets.Scripts.Cores
{
	/// <summary>
	/// The weapon slot a lobby page shows or changes.
	/// </summary>
	public enum EUIWeaponSlot
	{
		None,
		SlotA,
		SlotB,
	}
}
