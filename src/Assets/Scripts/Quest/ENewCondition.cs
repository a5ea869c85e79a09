namespace Assets.Scripts.Quest
{
	/// <summary>
	/// The mission managers walk the values 0 to 21, so None sits below them and Count after them.
	/// </summary>
	public enum ENewCondition
	{
		None = -1,
		IngamePlay,
		Victory,
		KillCount,
		HeadShotCount,
		AssistCount,
		Act_Clear,
		PVP_Rank,
		CharacterMaxLevel,
		CharacterUpgrade,
		WeaponMaxLevel,
		Weapone_Upgrade,
		Mercenary_Weapon_Upgrade,
		WeaponCollect,
		Buy_RandomBox,
		Get_Item,
		Friend_ADD,
		Friend_Play,
		Daily_Count,
		TotalDispatchTime,
		DailyClear,
		DailyCounting,
		WeeklyCounting,
		Count
	}
}
