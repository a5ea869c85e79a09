/*
 * Declares shared enumerations only, with no behaviour: AI controller kinds, auth modes, actor
 * roles, season event results and flags, chat and clan update kinds, command states, connect
 * results, movement directions, and cloud region codes with a matching bit-flag set.
 */
using UnityEngine;

public enum AIControllerType
{
	NET_AI = 0,
	MERCENARY_AI,
	FRIEND_AI,
	ENEMY_MERCENARY_AI
}

public enum AuthModeOption
{
	Auth = 0,
	AuthOnce,
	AuthOnceWss,
}

public enum ActorPlacable
{
	Placable = 0,
	NotPlacable = 1
}

public enum ActorRole
{
	None = 0,
	Player,
	Monster,
	BossMonster
}
public enum CEP_RESULT
{
	SUCCESS = 0,
	FAILED,
	FAILED_Not_SeasonTime,
	FAILED_Not_Rank,
	FAILED_ReadyToPlay,
	FAILED_Busy,
}
[System.FlagsAttribute]
public enum CEP_TYPE
{
	None = 0x0,
	/// <summary>
	/// The flag bits are 4, 8 and 16, which leaves bits 0 and 1 unused. All sets every bit except
	/// the sign bit, so it contains each defined flag.
	/// </summary>
	Time = 0x1 << (2 - 0),
	Day = 0x1 << (3 - 0),
	Rank = 0x1 << (4 - 0),
	All = 0x7FFFFFFF,

}
public enum CHAT_GROUP_TYPE
{
	CGT_BEGIN = 0,
	/// <summary>
	/// CGT_BEGIN and CGT_CHANNEL share the value 0, and CGT_MAX evaluates to 4, one past the last
	/// group.
	/// </summary>
	CGT_CHANNEL = 0,
	CGT_WORLD,
	CGT_CLAN,
	CGT_PARTY,
	CGT_MAX
}

public enum CLAN_UPDATE_TYPE
{
	CUT_UNKNOWN = 0,
	CUT_JOIN,
	CUT_LEAVE,
	CUT_MASTER_CHANGED,
	CUT_ADMIN1_CHANGED,
	CUT_ADMIN2_CHANGED,
	CUT_ADMIN3_CHANGED,
	CUT_KICK,
	CUT_LOGIN,
	CUT_LOGOUT,
	CUT_TIER_UPGRADE,
	CUT_CREATE,
	CUT_BREAKOUT,

	/// <summary>
	/// The explicit 100 restarts numbering, so ALL becomes 101.
	/// </summary>
	CUT_CLANMARK_CHANGED = 100,
	ALL,
}

public enum COMMAND_MOVETYPE
{
    frontMove,
    sideMove,
    backMove,
    allMove
}

public enum COMMAND_STATE
{
    CoverState,     //엄폐
    MoveState,      //이동중
    AttackState,    //공격중
    ChangeWeaponState,  //무기교체중
    SkillState      //스킬사용중
}


public enum CONNECT_RESULT
{
	CR_SUCCESS = 0,
	CR_INVALID_VERSION,
	CR_INVALID_DEVICE_INFO
}

public enum CharacterDirection
{
    None = 0,
    front,
    left,
    right,
    back
}

/// <summary>
/// CloudRegion Options.
/// </summary>
public enum CloudRegionCode {
	eu = 0,
	us = 1,
	asia = 2,
	jp = 3,
	au = 5,
	usw = 6,
	sa = 7,
	cae = 8,
	kr = 9,
	@in = 10,
	ru = 11,
	rue = 12,

	none = 4
}

/// <summary>
/// Enum of available Cloud Regions.
/// </summary>
[System.FlagsAttribute]
public enum CloudRegionFlag
{
	eu = 0x1,
	us = 0x2,
	asia = 0x4,
	jp = 0x8,
	au = 0x10,
	usw = 0x20,
	sa = 0x40,
	cae = 0x80,
	kr = 0x100,
	@in = 0x200,
	ru = 0x400,
	rue = 0x800
}
