/*
 * Declares trigger callback delegates, the ushort message IDs exchanged between peers, and
 * skill-phase codes. The message IDs fall into a main block that starts at zero and a broadcast
 * block that starts at 10000.
 */
using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Callback that receives the actor which set off a trigger.
/// </summary>
public delegate void TriggerHandler(GameActor instigator);
public delegate void NotifyOnCondtion(GameTrigger triggerObject);

// P2P Protocol
public enum PTP_ID : ushort
{
    ENTER_BATTLE = 0,
    BATTLE_USERLIST,
    BATTLE_USERINFO,
    USER_CONNECT,
    USER_SEATINDEX,
    PLAYER_SPAWN,
    PLAYER_POSSESSACTOR,
    PLAYER_FIREINFO,
    PLAYER_THROWINFO,
    ACTOR_SPAWN,
    ACTOR_P2P,
    ACTOR_MOVETO,
    ACTOR_ACTION,
    ACTOR_DAMAGE,
    ACTOR_MOVESTATE,
    ACTOR_SPAWNPROJECTILE,
    ACTOR_EVENT,
    ACTOR_DESTORY,
    ACTOR_MESSAGE,
    PROJECTILE_EXPLODE,
    MONSTER_SKILL,
    TRIGGERCONDITION,
    INTERACTIVEOBJECT_FIRSTSPAWN,
    IN_GAMENETWORK_LATENCY,
    INVERSE_DIR,
    SET_PLAYER_START_INFO,
    RESURRECT_POSITION_PVP,
    ASSIST_PVP,
    IMMEDIATE_RESURRECT_PVP,

    /// <summary>
    /// Restarts numbering at 10000, so the DEMMODE IDs run from 10001 to 10007, well clear of the 0
    /// to 28 block above.
    /// </summary>
    NEW_BROADCAST_PROCESS_BEGIN = 10000,
    DEMMODE_GAME_START,
    DEMMODE_GAME_END,
    DEMMODE_ROUND_INIT,
    DEMMODE_ROUND_START,
    DEMMODE_ROUND_END,
    DEMMODE_BOMB_INTERACTION_REQ,
    DEMMODE_BOMB_INTERACTION_ACK,
};
public enum SkillStartInformation
{
    LaserScopeOn,
    LaserScopeOff,

    RangeAttackStart,
    RangeAttackEnd,

    Idle,
    IdleEnd,

    MoveTo,
    MoveToEnd,

    ScanEnemyPause,
    ScanEnemyResume,

    T_M1_MoveAttack,
    BodyCheck,
    BodyCheckEnd,
    GuardIdle,
    MoveToWithRangeStart,
    MoveToWithRangeEnd,
    T_M1_MoveAttackEnd,

    Arrive,
    ApproachAttackStart,

    /// <summary>
    /// The explicit 19 matches the implicit count, since ApproachAttackStart is 18.
    /// </summary>
    GeneralSkillStart = 19,
}
