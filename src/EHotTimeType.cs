/// <summary>
/// Hot-time kinds by mode or buff, with None as the zero default.
/// </summary>
public enum EHotTimeType
{
	None,
	ALL,
	PVEMode,
	ActPlayEvent,
	COOPMode,
	PVPMode,
	SpecialMode,
	ItemBuff,
	EventBuff,
}
