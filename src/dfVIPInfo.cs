using System;

/// <summary>
/// One-off item reward granted with a VIP level.
/// </summary>
[Serializable]
public class VIPOnceReward
{
	public string itemcode;
	public int value;
	public int count;
}

/// <summary>
/// VIP level row; the f-prefixed fields are float rates or amounts, the rest counts or flags.
/// </summary>
[Serializable]
public class dfVIPInfo : dfFactoryItemBase
{
	public bool		bOneStarClear;			// 원스타 클리어
	public int		iTotalPoint;			// 필요 VIP 포인트
	public int		iDailyTicket;			// 일일 충전 티켓
	public int		iDailyStamina;			// 일일 스태미나	
	public int		iDailyGold;				// 일일 골드	
	public float	fRetainGold;			// 골드 보유상한 고정값
	public int		iMercSlot;				// 슬롯 용병 동시파병 지원 수
	public bool		bMultiClear;			// 멀티킬
	public float	fPvPGold;				// PvP 골드 획득량 증가
	public int		iResetPveNormal;		// 작전지역 Normal 재시작	
	public int		iResetPveHard;			// 작전지역 hard 재시작
	public int		iSpecialModeCnt;		// 특급작전 참여
	public float	fRevivalCost;			// 부활에 들어가는 cost 감소
	public int		iFreeGoldCnt;			// 광고보고 골드 받기
	public float	fFreeCartridgeTime;		// 탄약 충전 시간 감소
	/// <summary>
	/// Not initialized here, so it stays null unless the table supplies it.
	/// </summary>
	public VIPOnceReward[] OnceReward;

}
