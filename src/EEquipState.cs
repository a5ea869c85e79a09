/// <summary>
/// Whether an inventory item is in the hand (Use) or carried on the body (Equip).
/// </summary>
public enum EEquipState
{
	Equip,
	Use
}
