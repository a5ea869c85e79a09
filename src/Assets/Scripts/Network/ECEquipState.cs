namespace Assets.Scripts.Network
{
	/// <summary>
	/// What keeps the master character's equipment from starting a game; Clear when nothing does.
	/// </summary>
	public enum ECEquipState
	{
		Clear,
		Not_Equip_Character,
		Not_Equip_Weapon,
		Expiry_Character,
		Expiry_Weapon,
	}
}
