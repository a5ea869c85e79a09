/// <summary>
/// VIP benefit kinds numbered explicitly from 0 to 14; Count is 15, one past OpenVIPQuest.
/// </summary>
public enum eVIPType
{
	OneStarClear = 0,
	DailyTicket = 1,
	DailyStemina = 2,
	DailyGold = 3,
	RetainGold = 4,
	MercSlot = 5,
	MuitiClear = 6,
	PvPGold = 7,
	ResetPveNormal = 8,
	ResetPveHard = 9,
	SpecialModeCnt = 10,
	RevivalCost = 11,
	FreeGoldCnt = 12,
	FreeCartridgeTime = 13,
	OpenVIPQuest = 14,
	Count = 15
}
