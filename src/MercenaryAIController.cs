/*
 * Drives a computer-controlled fighter by turning periodic decisions into simulated button presses
 * on the character's own input buffer. A coroutine started by StartSelfControl or OnResurrect
 * calls JudgeState every thinkTime seconds. JudgeState rebuilds the list of visible enemies,
 * scores an array of command slots by weight, and starts the winning slot with a run time and a
 * cooldown. Each frame OnUpdate presses the running slot's input, aims while attacking or using a
 * skill, and counts cooldowns down so slots can be picked again. Damage, rush events and PvP
 * facing checks interrupt this cycle by ending the current slot, reversing along waypoints or
 * forcing a move. InitialCommandControl must run first, because it sets the input buffer and the
 * active flag that OnUpdate checks.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using User = Assets.Scripts.User;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds on AIController, which supplies controlledCharacter, Pause, SightRange, SightAngle and
/// the lifecycle hooks overridden here.
/// </summary>
public class MercenaryAIController : AIController
{
    /// <summary>
    /// One record per COMMAND_STATE value. Slots are addressed by bare index throughout:
    /// ExcuteMoveState starts 1, ExcuteAttackState 2, ChangeWeaponExcute 3 and _SkillActiveCheck 4,
    /// while slot 0 only gains weight and is never started in this class.
    /// </summary>
    public struct CommandStateInfo
    {
        /// <summary>
        /// True means the slot may gain weight and be started; starting it clears this, and
        /// UpdateCoolTime sets it again once the cooldown has elapsed.
        /// </summary>
        public bool bEnable;
        /// <summary>
        /// Seconds after the run ends before UpdateCoolTime re-enables the slot.
        /// </summary>
        public float coolTime;
        /// <summary>
        /// True while the slot runs; UpdateState presses its input each frame until durationTime is
        /// reached.
        /// </summary>
        public bool bStateOccur;
        /// <summary>
        /// One timer used twice: it counts run time while bStateOccur is set, then cooldown time
        /// once the run ends, because UpdateState resets it to 0 at that point.
        /// </summary>
        public float timeInc;
        public float durationTime;
        /// <summary>
        /// Rebuilt on every JudgeState; GetChoiceState picks the highest non-zero value.
        /// </summary>
        public float weight;
    }

    public AIControllerType aiControllerType;
    /// <summary>
    /// The character's own input buffer, assigned in InitialCommandControl; it is null until then,
    /// so UpdateState and ExcuteMoveState depend on that call.
    /// </summary>
    private GameInput commandInput;

    [HideInInspector]
    public GameCharacter targetChar;

    /// <summary>
    /// When set to a boss hit box, this replaces the target's own aim point in
    /// UpdateTargetPosition.
    /// </summary>
    private Transform targetCharAimPositionTr;

    /// <summary>
    /// Seconds between two JudgeState calls in SelfCommandControl.
    /// </summary>
    public float thinkTime = 1f;

    public float spreadAngle = 5f;

    /// <summary>
    /// Upper bound of the random burst length for weapons other than sniper, rocket and shotgun;
    /// the lower bound is 1 second.
    /// </summary>
    public float attackDuration = 10f;

    /// <summary>
    /// Hit count (subAngryGage) at which a controller that is not MERCENARY_AI tries a skill
    /// instead of a plain attack.
    /// </summary>
    public int angryGage = 20;

    public float sight_Range = 50f;

    public float sight_Angle = 30f;

    public float moveCoolTime = 5f;

    public float attackCoolTime = 5f;

    public float skillCoolTime = 5f;

    public float changeWeaponCoolTime = 20f;

    /// <summary>
    /// Compared with Random.Range(0, 100) in GetBossTargetPosition to decide whether a weak hit box
    /// is aimed at.
    /// </summary>
    public float weakFindAbility = 10f;

    public RESPONSE_Tendency responseTendency = RESPONSE_Tendency.normal;

    /// <summary>
    /// Three weight sizes added by the scoring code; the express weight is used where one choice
    /// must dominate, as with no enemies or a forced move.
    /// </summary>
    public float halfWeightValue = 0.5f;

    public float generalWeightValue = 1f;

    public float expressWeightValue = 2f;

    public CommandStateInfo[] commandStateInfo;

    private int commandStateInfoCount;

    /// <summary>
    /// Slot started most recently; UpdateState advances only this slot, and IsJudgeEnable blocks
    /// new decisions while it runs.
    /// </summary>
    [HideInInspector]
    public int currentStateIndex;

    /// <summary>
    /// Counts hostile hits since the last skill use; _SkillActiveCheck resets it to 0.
    /// </summary>
    private int subAngryGage;

    /// <summary>
    /// Set by InitialCommandControl; OnUpdate does nothing until then.
    /// </summary>
    private bool bActive;

    [HideInInspector]
    public CharacterHuman pHuman;

    /// <summary>
    /// Eye height above the character's position, used as the ray origin in CheckTargetCollision.
    /// </summary>
    public float correctionEyePoint = 1.4f;

    /// <summary>
    /// Rebuilt on every JudgeState by CheckEnemyStateInfo, and emptied while a rush is pending so
    /// that only movement scores.
    /// </summary>
    private List<EnemyStateInfo> enemyState = new List<EnemyStateInfo>();

    /// <summary>
    /// Set only in PvP by CheckEnemyStateInfo, by comparing each enemy's angle from our forward
    /// with the waypoint's inverseBackAngle.
    /// </summary>
    private bool bFrontEnemy;

    private bool bBakcEnemy;

    /// <summary>
    /// True while CheckInverseByAttakedCharacter runs; it blocks the periodic reversal check in
    /// ExcuteCoverState.
    /// </summary>
    private bool bPauseInverseCheck;

    /// <summary>
    /// Seconds that bNextInverseCheckDuration stays set after a cover-state reversal check, so that
    /// check runs at most once per interval.
    /// </summary>
    private float nextInverseDuration = 5f;

    private bool bNextInverseCheckDuration;

    /// <summary>
    /// Last enemy character that dealt damage; used by the reversal checks and by retaliation in
    /// OnCharacterAttacked.
    /// </summary>
    private GameCharacter _attacker;

    /// <summary>
    /// Rush request stored by Rush and consumed by the next ExcuteMoveState, which limits moves to
    /// the link leading to rushWayPoint.
    /// </summary>
    private bool bRush;

    private WayPoint rushWayPoint;

    /// <summary>
    /// True in any mode other than single play; bPvP_Play_Except_Coop is true only when
    /// Util.IsPVPModePlay reports PvP.
    /// </summary>
    private bool bPvP_Play;

    private bool bPvP_Play_Except_Coop;

    /// <summary>
    /// Range handed to the human character as its AI fire delay in InitialCommandControl.
    /// </summary>
    public float snipeFireDelayMinTime = 0.1f;

    public float snipeFireDelayMaxTime = 1f;

    /// <summary>
    /// Makes the weapon-change input fire once per run of slot 3, although UpdateState runs every
    /// frame for 5 seconds.
    /// </summary>
    private bool bChangeWeaponOccur;

    /// <summary>
    /// Blocks ExcuteAttackState; PauseAttacking sets it, and damage or resurrection clears it.
    /// </summary>
    private bool bPauseAttack;

    /// <summary>
    /// When true, the character fires only while standing still, even in PvP.
    /// </summary>
    [HideInInspector]
    public bool bNotMovingFire;

    /// <summary>
    /// While true, SelfCommandControl skips its decisions; rush moves set it and
    /// CheckMovingStateAndRelaseHold clears it once the character stops.
    /// </summary>
    public bool Hold { get; set; }

    /// <summary>
    /// Free-for-all target list, filled in OnStart with both enemies and teammates, since every
    /// other character is a foe there.
    /// </summary>
    private List<GameActor> enemies_FFA = new List<GameActor>();

    /// <summary>
    /// In PvP, a target closer than this while the bot is not attacking cuts the attack slot's
    /// cooldown to 1 second.
    /// </summary>
    public float nearDistanceByEnemy = 20f;

    /// <summary>
    /// Sizes the slot array from the enum. Run time, cooldown and timer all start at 0, so every
    /// slot is usable at once until OnStart disables weapon change.
    /// </summary>
    private void Awake()
    {
        commandStateInfoCount = System.Enum.GetValues(typeof(COMMAND_STATE)).Length;
        commandStateInfo = new CommandStateInfo[commandStateInfoCount];
        for (int i = 0; i < commandStateInfoCount; i++)
        {
            commandStateInfo[i].bEnable = true;
            commandStateInfo[i].bStateOccur = false;
            commandStateInfo[i].weight = 0f;
        }
        Hold = false;
    }

    public override void OnStart()
    {
        base.OnStart();
        // In individual play, team members are added as targets too; CheckEnemyStateInfo still
        // skips the controlled character itself.
        if (Util.IsIndividualPlay() && controlledCharacter != null && controlledCharacter.teamInfo != null)
        {
            enemies_FFA.AddRange(controlledCharacter.teamInfo.enemies);
            enemies_FFA.AddRange(controlledCharacter.teamInfo.actorTeamMember);
        }
        if (!Util.IsSinglePlay())
        {
            bPvP_Play = true;
        }
        if (Util.IsPVPModePlay())
        {
            bPvP_Play_Except_Coop = true;
        }
        // Delays the first weapon change by a full changeWeaponCoolTime.
        ChangeWeaponStateClearOnStart();
    }

    /// <summary>
    /// After a respawn, every slot is enabled with zero weight and attack is unpaused. The timers
    /// and cooldowns of other slots keep their old values, and the decision loop is restarted.
    /// </summary>
    public override void OnResurrect()
    {
        for (int i = 0; i < commandStateInfoCount; i++)
        {
            commandStateInfo[i].bEnable = true;
            commandStateInfo[i].bStateOccur = false;
            commandStateInfo[i].weight = 0f;
        }
        ChangeWeaponStateClearOnStart();
        bPauseAttack = false;
        StartCoroutine("SelfCommandControl");
    }

    /// <summary>
    /// Disables slot 3 with a fresh timer, so UpdateCoolTime re-enables it only after
    /// changeWeaponCoolTime seconds (20 with the default value).
    /// </summary>
    private void ChangeWeaponStateClearOnStart()
    {
        int num = 3;
        commandStateInfo[num].bEnable = false;
        commandStateInfo[num].bStateOccur = false;
        commandStateInfo[num].timeInc = 0f;
        commandStateInfo[num].coolTime = changeWeaponCoolTime;
    }

    /// <summary>
    /// Sends a GameStart actor event from the controlled character to itself.
    /// </summary>
    public void SendFirstMoveEvent()
    {
        ActorEvent actorEvent = new ActorEvent();
        actorEvent.Clear();
        actorEvent.eEventID = EActorEvent.GameStart;
        controlledCharacter.SendActorEvent(actorEvent, controlledCharacter, false, false);
    }

    /// <summary>
    /// Activates the controller. It must be called before StartSelfControl, because it assigns
    /// commandInput, which the decision and input code use.
    /// </summary>
    public void InitialCommandControl()
    {
        bActive = true;
        controlledCharacter.bMercenaryAIControlled = true;
        commandInput = controlledCharacter.GameInput;
        StopCoroutine("ScanEnemies");
        // Enemy mercenaries keep the tuning values set on the component; every other type loads
        // them from the character's BaseAI_Status.
        if (aiControllerType != AIControllerType.ENEMY_MERCENARY_AI)
        {
            SetValueByLevel();
        }
        if (Util.IsSinglePlay())
        {
            User.Player myPlayer = Core.Singleton.Get<GameRegistry>().MyPlayer;
            if (myPlayer != null)
            {
                if (myPlayer.GameCharacter != null)
                {
                    // In single play the tag marks the character as an ally or a monster, relative
                    // to the local player's team; with no local character it counts as a teammate.
                    controlledCharacter.gameObject.tag = ((myPlayer.GameCharacter.TeamID != controlledCharacter.TeamID) ? "Monster" : "TeamMate");
                }
                else
                {
                    controlledCharacter.gameObject.tag = "TeamMate";
                }
            }
        }
        if (controlledCharacter is CharacterHuman)
        {
            pHuman = (CharacterHuman)controlledCharacter;
            // Only human characters get the sniper fire-delay range; pHuman is also needed by the
            // cover, move and reversal code.
            pHuman.SetAICharacter_FireDeleayTime(snipeFireDelayMinTime, snipeFireDelayMaxTime);
        }
    }

    /// <summary>
    /// Starts the decision loop; the loop is stopped on death and restarted by OnResurrect.
    /// </summary>
    public void StartSelfControl()
    {
        StartCoroutine("SelfCommandControl");
    }

    /// <summary>
    /// Copies per-level tuning. SightAngle and SightRange are pushed to the base as well, and
    /// CheckEnemyStateInfo filters enemies by SightRange.
    /// </summary>
    private void SetValueByLevel()
    {
        thinkTime = controlledCharacter.BaseAI_Status.ThinkTime_s;
        spreadAngle = controlledCharacter.BaseAI_Status.SpreadAngle_s;
        attackDuration = controlledCharacter.BaseAI_Status.AttackDuration_s;
        angryGage = (int)controlledCharacter.BaseAI_Status.AngryGage_s;
        sight_Range = controlledCharacter.BaseAI_Status.Sight_Range_s;
        sight_Angle = controlledCharacter.BaseAI_Status.Sight_Angle_s;
        moveCoolTime = controlledCharacter.BaseAI_Status.MoveCoolTime_s;
        attackCoolTime = controlledCharacter.BaseAI_Status.AttackCoolTime_s;
        skillCoolTime = controlledCharacter.BaseAI_Status.SkillCoolTime_s;
        changeWeaponCoolTime = controlledCharacter.BaseAI_Status.ChangeWeaponCoolTime_s;
        weakFindAbility = controlledCharacter.BaseAI_Status.WeakFindAbility_s;
        responseTendency = controlledCharacter.BaseAI_Status.ResponseTendency;
        SightAngle = sight_Angle;
        SightRange = sight_Range;
    }

    /// <summary>
    /// Stops the decision loop so that a dead character makes no further choices.
    /// </summary>
    public override void OnCharacterDead()
    {
        base.OnCharacterDead();
        StopCoroutine("SelfCommandControl");
    }

    public override void OnActorEvent(ActorEvent acEvent)
    {
        base.OnActorEvent(acEvent);
        switch (acEvent.eEventID)
        {
            case EActorEvent.Rush_Mercenary:
                {
                    // A rush goes to the waypoint returned for the current view direction, cast to
                    // CoverPoint, or falls back to GetRushWayPointRandom.
                    CoverPoint coverPoint = (CoverPoint)controlledCharacter.waypointCurrent.GetWayPoint(0, controlledCharacter.GetViewDirection());
                    if (coverPoint == null)
                    {
                        coverPoint = (CoverPoint)GetRushWayPointRandom();
                    }
                    Rush(coverPoint);
                    break;
                }
        }
    }

    /// <summary>
    /// Returns the first existing link in a fixed order: forward links by index, then left, right
    /// and backward; returns null if none exists. The bool casts use Unity's existence test for
    /// objects.
    /// </summary>
    private WayPoint GetRushWayPointRandom()
    {
        for (int i = 0; i < controlledCharacter.waypointCurrent.LinkForward.Length; i++)
        {
            if ((bool)controlledCharacter.waypointCurrent.LinkForward[i])
            {
                return controlledCharacter.waypointCurrent.LinkForward[i];
            }
        }
        if ((bool)controlledCharacter.waypointCurrent.LinkLeft)
        {
            return controlledCharacter.waypointCurrent.LinkLeft;
        }
        if ((bool)controlledCharacter.waypointCurrent.LinkRight)
        {
            return controlledCharacter.waypointCurrent.LinkRight;
        }
        if ((bool)controlledCharacter.waypointCurrent.LinkBackWard)
        {
            return controlledCharacter.waypointCurrent.LinkBackWard;
        }
        return null;
    }

    /// <summary>
    /// Order matters: UpdateInput sends the flags that UpdateState set in the previous frame, so
    /// each press reaches the character one frame after it is requested.
    /// </summary>
    public override void OnUpdate(float timeDelta)
    {
        base.OnUpdate(timeDelta);
        if (bActive && !controlledCharacter.IsDead())
        {
            UpdateInput();
            UpdateTargetPosition();
            UpdateState(timeDelta);
            UpdateCoolTime(timeDelta);
        }
    }

    /// <summary>
    /// Sends each raised input, with its array index used as the EInputCommand, then lowers the
    /// flag so that each request is one press.
    /// </summary>
    private void UpdateInput()
    {
        if (!(controlledCharacter == null))
        {
            for (int i = 0; i < commandInput.Inputs.Length; i++)
            {
                if (commandInput.Inputs[i].bOn)
                {
                    controlledCharacter.OnInput((EInputCommand)i, commandInput.Inputs[i]);
                    commandInput.Inputs[i].bOn = false;
                }
            }
        }
    }

    /// <summary>
    /// Aims only while the attack slot (2) or the skill slot (4) runs.
    /// </summary>
    private void UpdateTargetPosition()
    {
        if (!commandStateInfo[2].bStateOccur && !commandStateInfo[4].bStateOccur)
        {
            return;
        }
        // A lost, dead or cloaked target triggers a new search. If none is found, only the attack
        // slot is ended, and its timer is reset so the cooldown starts from zero.
        if (targetChar == null || targetChar.IsDead() || targetChar.IsCloacking())
        {
            GetTargetMonster();
            if (targetChar == null)
            {
                commandStateInfo[2].bStateOccur = false;
                commandStateInfo[2].timeInc = 0f;
                return;
            }
        }
        if (controlledCharacter.currentWeapon != null)
        {
            Vector3 bulletSpawnPosition = controlledCharacter.currentWeapon.GetBulletSpawnPosition();
            Vector3 aimTarget = targetChar.GetAimTarget();
            if (targetCharAimPositionTr != null)
            {
                aimTarget = targetCharAimPositionTr.position;
            }
            // The pitch is the angle between the aim vector and its flat projection, plus the
            // human's pitch offset, negated when the target is above. Example: a target 1 up and 1
            // across gives 45, so the value is -(45 + offset).
            Vector3 vector = aimTarget - bulletSpawnPosition;
            controlledCharacter.SetWeaponTarget(bulletSpawnPosition, aimTarget, vector.normalized);
            Vector3 vector2 = vector;
            vector2.y = 0f;
            vector2.Normalize();
            float num = Vector3.Angle(vector, vector2);
            float y = ((CharacterHuman)controlledCharacter).AimOffsetAdj.y;
            num += y;
            if (vector.y > 0f)
            {
                num *= -1f;
            }
            float pitchRatio = ((CharacterHuman)controlledCharacter).GetPitchRatio(num);
            controlledCharacter.Animator.SetFloat("AimPitch", pitchRatio);
            // The flat direction is turned by the yaw offset, and the body faces it.
            vector2 = Quaternion.Euler(0f, ((CharacterHuman)controlledCharacter).AimOffsetAdj.x, 0f) * vector2;
            controlledCharacter.transform.forward = vector2;
        }
    }

    /// <summary>
    /// Advances the running slot and raises its input each frame until the run time is used up,
    /// then ends the slot; cooldown counting starts from the reset timer.
    /// </summary>
    private void UpdateState(float timeDelta)
    {
        if (currentStateIndex != -1 && commandStateInfo[currentStateIndex].bStateOccur)
        {
            commandStateInfo[currentStateIndex].timeInc += timeDelta;
            if (commandStateInfo[currentStateIndex].timeInc < commandStateInfo[currentStateIndex].durationTime)
            {
                // Slot-to-input mapping: attack raises input 1, move raises input 0 (the direction
                // was set in ExcuteMoveState), skill raises input 11 with a skill index, and
                // weapon change raises input 4.
                switch (currentStateIndex)
                {
                    case 2:
                        commandInput.Inputs[1].bOn = true;
                        break;
                    case 1:
                        commandInput.Inputs[0].bOn = true;
                        break;
                    case 4:
                        commandInput.Inputs[11].bOn = true;
                        commandInput.Inputs[11].iValue = GetSkillUseIndex();
                        break;
                    case 3:
                        // Weapon change is pressed only once per run, and only when Util allows
                        // changing weapons.
                        if (Util.IsEnableChangeWeapon() && !bChangeWeaponOccur)
                        {
                            commandInput.Inputs[4].bOn = true;
                            bChangeWeaponOccur = true;
                        }
                        break;
                }
                return;
            }
            commandStateInfo[currentStateIndex].bStateOccur = false;
            commandStateInfo[currentStateIndex].timeInc = 0f;
        }
    }

    /// <summary>
    /// Picks a skill uniformly from 0 to skillCount minus 1; Unity's integer Random.Range returns 0
    /// when skillCount is 0.
    /// </summary>
    private int GetSkillUseIndex()
    {
        int result = 0;
        result = Random.Range(0, controlledCharacter.skillManager.skillCount);
        return result;
    }

    /// <summary>
    /// Re-enables idle, disabled slots once their timer reaches coolTime. Example: attackCoolTime 5
    /// means the attack slot can be chosen again 5 seconds after its burst ends.
    /// </summary>
    private void UpdateCoolTime(float timeDelta)
    {
        for (int i = 0; i < commandStateInfo.Length; i++)
        {
            if (!commandStateInfo[i].bStateOccur && !commandStateInfo[i].bEnable)
            {
                commandStateInfo[i].timeInc += timeDelta;
                if (commandStateInfo[i].timeInc >= commandStateInfo[i].coolTime)
                {
                    commandStateInfo[i].bEnable = true;
                }
            }
        }
    }

    /// <summary>
    /// The decision loop runs every thinkTime seconds and is skipped while the base is paused,
    /// input is locked or Hold is set.
    /// </summary>
    private IEnumerator SelfCommandControl()
    {
        while (true)
        {
            if (!Pause && !controlledCharacter.bLockInput && !Hold)
            {
                JudgeState();
            }
            yield return new WaitForSeconds(thinkTime);
        }
    }

    /// <summary>
    /// Decisions are allowed only when the most recently started slot is no longer running.
    /// </summary>
    private bool IsJudgeEnable()
    {
        if (!commandStateInfo[currentStateIndex].bStateOccur)
        {
            return true;
        }
        return false;
    }

    private void ResetCommandStateInfoWeight()
    {
        for (int i = 0; i < commandStateInfoCount; i++)
        {
            commandStateInfo[i].weight = 0f;
        }
    }

    /// <summary>
    /// Disabled slots ignore weight, so a slot in cooldown can never win GetChoiceState.
    /// </summary>
    private void SetCommandStateInfo(int index, float weight)
    {
        if (commandStateInfo[index].bEnable)
        {
            commandStateInfo[index].weight += weight;
        }
    }

    /// <summary>
    /// Slot 2 cannot win without a target. The first strictly highest non-zero weight wins, and a
    /// tie keeps the lower index. Example: weights 0.5, 2, 2, 0, 0 pick index 1. If every weight is
    /// zero, the result is CoverState.
    /// </summary>
    private COMMAND_STATE GetChoiceState()
    {
        float num = 0f;
        int num2 = -1;
        if (targetChar == null)
        {
            commandStateInfo[2].weight = 0f;
        }
        for (int i = 0; i < commandStateInfoCount; i++)
        {
            if (commandStateInfo[i].weight != 0f && commandStateInfo[i].weight >= num)
            {
                if (commandStateInfo[i].weight == num)
                {
                    continue;
                }
                num2 = i;
                num = commandStateInfo[i].weight;
            }
        }
        if (num2 != -1)
        {
            return (COMMAND_STATE)num2;
        }
        return COMMAND_STATE.CoverState;
    }

    /// <summary>
    /// Steps are ordered: refresh the enemy list, clear the weights, pick a target, let
    /// MERCENARY_AI try a skill first, score the slots, then start the chosen slot if nothing is
    /// running.
    /// </summary>
    private void JudgeState()
    {
        CheckEnemyStateInfo();
        ResetCommandStateInfoWeight();
        if (bRush)
        {
            // A pending rush empties the list, so only the express move weight below is added.
            enemyState.Clear();
        }
        else if (IsJudgeEnable())
        {
            GetTargetMonster();
        }
        if (aiControllerType == AIControllerType.MERCENARY_AI && IsJudgeEnable() && _SkillActiveCheck())
        {
            return;
        }
        if (enemyState.Count == 0)
        {
            SetCommandStateInfo(1, expressWeightValue);
        }
        else
        {
            SettingWeightByEnemayState();
            // A character with no waypoint gets extra weight toward moving.
            if (pHuman.bNotWayPoint)
            {
                SetCommandStateInfo(1, generalWeightValue);
            }
        }
        if (IsJudgeEnable())
        {
            COMMAND_STATE choiceState = GetChoiceState();
            switch (choiceState)
            {
                case COMMAND_STATE.CoverState:
                    ExcuteCoverState();
                    break;
                case COMMAND_STATE.MoveState:
                    ExcuteMoveState();
                    break;
                case COMMAND_STATE.AttackState:
                    ExcuteAttackState(false);
                    break;
            }
            // In PvP, if the bot did not choose to attack and a target stands close, the attack
            // cooldown drops to 1 second. The next ExcuteAttackState sets it back to
            // attackCoolTime.
            if (bPvP_Play && choiceState != COMMAND_STATE.AttackState && targetChar != null)
            {
                float num = Vector3.Distance(targetChar.collisionCenter, controlledCharacter.collisionCenter);
                if (num < nearDistanceByEnemy)
                {
                    commandStateInfo[2].coolTime = 1f;
                }
            }
        }
    }

    /// <summary>
    /// Weights add up across all enemies; for example, two moving enemies give the attack slot a
    /// weight of 2.
    /// </summary>
    private void SettingWeightByEnemayState()
    {
        for (int i = 0; i < enemyState.Count; i++)
        {
            // A forced move discards all scores, enables the move slot even during its cooldown,
            // stops the other slots and ignores the remaining enemies.
            if (CheckForceMove(enemyState[i]))
            {
                ResetCommandStateInfoWeight();
                commandStateInfo[1].bEnable = true;
                SetCommandStateInfo(1, expressWeightValue);
                ForceStop();
                break;
            }
            if (enemyState[i].bAttacking)
            {
                // A boss whose current skill has a warning effect pushes strongly toward moving;
                // other attackers go through ThinkingByEnemyAttacking.
                if (enemyState[i].bBoss)
                {
                    if (enemyState[i].gameChar.skillManager.currentSkill != null)
                    {
                        if (enemyState[i].gameChar.skillManager.currentSkill.WarningEffectPrefab != null)
                        {
                            SetCommandStateInfo(1, expressWeightValue);
                        }
                        else
                        {
                            ThinkingByEnemyAttacking();
                        }
                    }
                    else
                    {
                        ThinkingByEnemyAttacking();
                    }
                }
                else
                {
                    ThinkingByEnemyAttacking();
                }
            }
            if (enemyState[i].bCoolTiming)
            {
                SetCommandStateInfo(2, generalWeightValue);
                SetCommandStateInfo(1, halfWeightValue);
            }
            if (enemyState[i].bMoving)
            {
                SetCommandStateInfo(2, generalWeightValue);
            }
            // An enemy behind cover adds attack and slot 0 weight, and a coin flip gives movement
            // either full or half weight.
            if (!enemyState[i].bObstacle)
            {
                continue;
            }
            SetCommandStateInfo(2, generalWeightValue);
            SetCommandStateInfo(0, generalWeightValue);
            int num = Random.Range(0, 100);
            if (num % 2 == 0)
            {
                SetCommandStateInfo(1, generalWeightValue);
            }
            else
            {
                SetCommandStateInfo(1, halfWeightValue);
            }
        }
    }

    /// <summary>
    /// Clears the run flags of slots 2, 3 and 0 but not their timers, so the cooldown continues
    /// from the elapsed run time. Example: an attack stopped after 2 seconds with coolTime 5 is
    /// re-enabled 3 seconds later.
    /// </summary>
    private void ForceStop()
    {
        commandStateInfo[2].bStateOccur = false;
        commandStateInfo[3].bStateOccur = false;
        commandStateInfo[0].bStateOccur = false;
    }

    /// <summary>
    /// Applies only in PvP outside co-op. It forces a move when an enemy heads to, or stands on,
    /// the same waypoint as this character (its destination, else its current one), or is closer
    /// than 2 units.
    /// </summary>
    private bool CheckForceMove(EnemyStateInfo eState)
    {
        if (!bPvP_Play_Except_Coop)
        {
            return false;
        }
        if ((bool)eState.wp)
        {
            WayPoint wayPoint = pHuman.waypointTo;
            if (wayPoint == null)
            {
                wayPoint = pHuman.waypointCurrent;
            }
            if (wayPoint != null && eState.wp == wayPoint)
            {
                return true;
            }
        }
        if (eState.distance < 2f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// One random draw decides between slot 0 at half weight and attack plus half-weight move. The
    /// divisor is 2 for normal and 4 otherwise. So slot 0 is picked 50% of the time for normal, 75%
    /// for defence and 25% for attack; any other value always attacks.
    /// </summary>
    private void ThinkingByEnemyAttacking()
    {
        int num = Random.Range(0, 100);
        int num2 = 2;
        if (responseTendency != RESPONSE_Tendency.normal)
        {
            num2 = 4;
        }
        bool flag = false;
        if (num % num2 == 0)
        {
            flag = true;
        }
        bool flag2 = false;
        switch (responseTendency)
        {
            case RESPONSE_Tendency.defence:
                if (flag)
                {
                    flag2 = false;
                }
                else
                {
                    flag2 = true;
                }
                break;
            case RESPONSE_Tendency.normal:
                flag2 = flag;
                break;
            case RESPONSE_Tendency.attack:
                if (flag)
                {
                    flag2 = true;
                }
                else
                {
                    flag2 = false;
                }
                break;
        }
        if (flag2)
        {
            SetCommandStateInfo(0, halfWeightValue);
            return;
        }
        SetCommandStateInfo(2, generalWeightValue);
        SetCommandStateInfo(1, halfWeightValue);
    }

    /// <summary>
    /// Starts a 5-second weapon-change run only if the cooldown allows it, and re-arms the
    /// one-press flag.
    /// </summary>
    private void ChangeWeaponExcute()
    {
        int num = 3;
        if (commandStateInfo[num].bEnable)
        {
            commandStateInfo[num].bStateOccur = true;
            commandStateInfo[num].timeInc = 0f;
            commandStateInfo[num].durationTime = 5f;
            commandStateInfo[num].coolTime = changeWeaponCoolTime;
            commandStateInfo[num].bEnable = false;
            currentStateIndex = num;
            bChangeWeaponOccur = false;
        }
    }

    /// <summary>
    /// Always tries a weapon change first. Outside PvP it enters cover movement unless already
    /// covering or following waypoints. In PvP it may reverse instead: always if enemies are only
    /// behind, half the time if they are on both sides.
    /// </summary>
    private void ExcuteCoverState()
    {
        ChangeWeaponExcute();
        if (!bPvP_Play)
        {
            if (pHuman.eMovingState != EMovingState.CoverMove && pHuman.eMovingState != EMovingState.MoveWayPoint)
            {
                pHuman.ChangeMoving(EMovingState.CoverMove, null);
            }
        }
        else if (!bPauseInverseCheck && !bNextInverseCheckDuration)
        {
            if (bBakcEnemy)
            {
                if (bFrontEnemy)
                {
                    if (Random.Range(0, 10) % 2 == 0)
                    {
                        InverseWayPoint();
                    }
                }
                else
                {
                    InverseWayPoint();
                }
            }
            // The interval is started even when no reversal happened, so the next check waits
            // nextInverseDuration seconds.
            bNextInverseCheckDuration = true;
            StartCoroutine("CheckInverseDuration");
        }
    }

    private IEnumerator CheckInverseDuration()
    {
        yield return new WaitForSeconds(nextInverseDuration);
        bNextInverseCheckDuration = false;
    }

    /// <summary>
    /// Returns true only after starting slot 4. It returns false with no skill manager, during a
    /// skill, with no ready skill, for buff skills or when no uses are left.
    /// </summary>
    private bool _SkillActiveCheck()
    {
        if (controlledCharacter.skillManager == null)
        {
            return false;
        }
        if (controlledCharacter.skillManager.IsInSkillState)
        {
            return false;
        }
        dfSkillInfo dfSkillInfo = controlledCharacter.skillManager.CheckSkillActiveCondition();
        if (dfSkillInfo == null)
        {
            return false;
        }
        if (dfSkillInfo is dfSkillBuff)
        {
            return false;
        }
        if (dfSkillInfo.UsableCount > 0)
        {
            int num = 4;
            commandStateInfo[num].bStateOccur = true;
            commandStateInfo[num].timeInc = 0f;
            // Both branches run for 0.1 seconds; mercenary types use the skill's own cooldown and
            // the others use skillCoolTime.
            if (aiControllerType == AIControllerType.MERCENARY_AI || aiControllerType == AIControllerType.ENEMY_MERCENARY_AI)
            {
                commandStateInfo[num].durationTime = 0.1f;
                commandStateInfo[num].coolTime = dfSkillInfo.SkillCooltime;
            }
            else
            {
                commandStateInfo[num].durationTime = 0.1f;
                commandStateInfo[num].coolTime = skillCoolTime;
            }
            commandStateInfo[num].bEnable = false;
            currentStateIndex = num;
            // A living boss in view overrides the current target while the skill is used.
            GameCharacter bossCharacter = GetBossCharacter();
            if (bossCharacter != null)
            {
                targetChar = bossCharacter;
            }
            OnNotifyEnemyChanged(targetChar);
            subAngryGage = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Attacks only when not paused, standing still or in PvP, with a visible uncloaked target, and
    /// standing still if bNotMovingFire is set.
    /// </summary>
    private void ExcuteAttackState(bool targetChecked)
    {
        if (!bPauseAttack && (bPvP_Play || !controlledCharacter.IsMoving()) && !(targetChar == null) && !targetChar.IsCloacking() && (!bNotMovingFire || !controlledCharacter.IsMoving()))
        {
            int num = 2;
            // MERCENARY_AI always attacks. Others attack while subAngryGage is below angryGage. At
            // or above it they try a skill first and attack only if that fails. Example: with
            // angryGage 20, the twentieth hit makes the next attack attempt a skill.
            if (aiControllerType == AIControllerType.MERCENARY_AI || subAngryGage < angryGage || !_SkillActiveCheck())
            {
                commandStateInfo[num].bStateOccur = true;
                commandStateInfo[num].timeInc = 0f;
                if (controlledCharacter.currentWeapon != null)
                {
                    // Sniper, rocket and shotgun fire short bursts of 0.1 to 1 second; other
                    // weapons fire from 1 to attackDuration seconds.
                    if (controlledCharacter.currentWeapon.eType == EWeaponType.Sniper || controlledCharacter.currentWeapon.eType == EWeaponType.Rocket || controlledCharacter.currentWeapon.eType == EWeaponType.Shotgun)
                    {
                        commandStateInfo[num].durationTime = Random.Range(0.1f, 1f);
                    }
                    else
                    {
                        commandStateInfo[num].durationTime = Random.Range(1f, attackDuration);
                    }
                    commandStateInfo[num].coolTime = attackCoolTime;
                    commandStateInfo[num].bEnable = false;
                    currentStateIndex = num;
                    // Each burst gets a random spread between 0 and spreadAngle degrees.
                    controlledCharacter.currentWeapon.fSpreadAngle = Random.Range(0f, spreadAngle);
                }
            }
        }
    }

    /// <summary>
    /// Collects direction codes for the move input: 0 forward, 1 left, 2 right and 3 backward. It
    /// then picks one at random and starts slot 1 for 0.1 seconds.
    /// </summary>
    private void ExcuteMoveState()
    {
        int num = 1;
        if (controlledCharacter.IsMoving())
        {
            return;
        }
        WayPoint waypointCurrent = controlledCharacter.waypointCurrent;
        if (waypointCurrent == null)
        {
            return;
        }
        List<int> list = new List<int>();
        for (int i = 0; i < waypointCurrent.LinkForward.Length; i++)
        {
            if (!waypointCurrent.LinkForward[i])
            {
                continue;
            }
            if (bRush)
            {
                if (rushWayPoint == waypointCurrent.LinkForward[i])
                {
                    list.Add(0);
                }
            }
            else if (waypointCurrent.LinkForward[i].Usable && MoveWayPointEnable(waypointCurrent.LinkForward[i], pHuman.pvp_CheckTeamID_UseWaypoint))
            {
                // In team play each forward link is added twice. Example: one forward link and one
                // left link give the list 0, 0, 1, so forward is chosen two thirds of the time.
                int num2 = 1;
                if (Util.IsTeamPlay())
                {
                    num2 = 2;
                }
                for (int j = 0; j < num2; j++)
                {
                    list.Add(0);
                }
            }
        }
        if ((bool)waypointCurrent.LinkBackWard)
        {
            if (bRush)
            {
                if (rushWayPoint == waypointCurrent.LinkBackWard)
                {
                    list.Add(3);
                }
            }
            else if (waypointCurrent.LinkBackWard.Usable && MoveWayPointEnable(waypointCurrent.LinkBackWard, pHuman.pvp_CheckTeamID_UseWaypoint))
            {
                list.Add(3);
            }
        }
        if ((bool)waypointCurrent.LinkLeft)
        {
            if (bRush)
            {
                if (rushWayPoint == waypointCurrent.LinkLeft)
                {
                    list.Add(1);
                }
            }
            else if (waypointCurrent.LinkLeft.Usable && MoveWayPointEnable(waypointCurrent.LinkLeft, pHuman.pvp_CheckTeamID_UseWaypoint))
            {
                list.Add(1);
            }
        }
        if ((bool)waypointCurrent.LinkRight)
        {
            if (bRush)
            {
                if (rushWayPoint == waypointCurrent.LinkRight)
                {
                    list.Add(2);
                }
            }
            else if (waypointCurrent.LinkRight.Usable && MoveWayPointEnable(waypointCurrent.LinkRight, pHuman.pvp_CheckTeamID_UseWaypoint))
            {
                list.Add(2);
            }
        }
        // With no valid link, a rush walks straight to its waypoint and holds decisions until the
        // character stops. The rush request is dropped in either case.
        if (list.Count == 0)
        {
            if (bRush && rushWayPoint != null)
            {
                controlledCharacter.MoveTo(rushWayPoint);
                Hold = true;
                StartCoroutine(CheckMovingStateAndRelaseHold());
            }
            bRush = false;
            return;
        }
        int index = UnityEngine.Random.Range(0, list.Count);
        commandInput.Inputs[0].iValue = list[index];
        commandStateInfo[num].bStateOccur = true;
        commandStateInfo[num].timeInc = 0f;
        commandStateInfo[num].durationTime = 0.1f;
        commandStateInfo[num].coolTime = moveCoolTime;
        commandStateInfo[num].bEnable = false;
        currentStateIndex = num;
        // A rush that found a link holds decisions until that move ends, then the request is
        // cleared.
        if (bRush)
        {
            Hold = true;
            StartCoroutine(CheckMovingStateAndRelaseHold());
            bRush = false;
        }
    }

    /// <summary>
    /// Outside PvP, or on a free waypoint, the link is usable. A waypoint owned by another team is
    /// refused whenever the character has a team ID to check (not -1).
    /// </summary>
    private bool MoveWayPointEnable(WayPoint wp, int pvp_CheckTeamID_UseWaypoint)
    {
        bool flag = false;
        if (!bPvP_Play_Except_Coop)
        {
            flag = true;
        }
        if (!wp.IsOccupied)
        {
            flag = true;
        }
        if (flag && pvp_CheckTeamID_UseWaypoint != -1 && wp.TeamID != -1 && wp.TeamID != pvp_CheckTeamID_UseWaypoint)
        {
            flag = false;
        }
        return flag;
    }

    /// <summary>
    /// Pauses attacking until the local player fires or uses a skill, the flag is cleared
    /// elsewhere, or about 30 seconds of frame time pass. Without a local player it unpauses at
    /// once.
    /// </summary>
    public IEnumerator PauseAttacking()
    {
        float timeInc = 0f;
        bPauseAttack = true;
        User.Player myPlayer = Core.Singleton.Get<GameRegistry>().MyPlayer;
        if (myPlayer != null)
        {
            CharacterHuman playerHuman = (CharacterHuman)myPlayer.GameCharacter;
            while (true)
            {
                if (playerHuman.eActionState == EActionState.Fire || playerHuman.skillManager.IsInSkillState)
                {
                    bPauseAttack = false;
                    yield break;
                }
                if (timeInc > 30f || !bPauseAttack)
                {
                    bPauseAttack = false;
                    break;
                }
                timeInc += Time.deltaTime;
                yield return null;
            }
        }
        else
        {
            bPauseAttack = false;
        }
    }

    /// <summary>
    /// Resets the flags, distance and character reference of an enemy record.
    /// </summary>
    private void InitialEnemyStateInfo(EnemyStateInfo eStatInfo)
    {
        eStatInfo.gameChar = null;
        eStatInfo.bAttacking = false;
        eStatInfo.bBoss = false;
        eStatInfo.bCoolTiming = false;
        eStatInfo.bMoving = false;
        eStatInfo.bObstacle = false;
        eStatInfo.distance = 0f;
    }

    /// <summary>
    /// Rebuilds enemyState from living, unpaused enemies within SightRange. Each record is
    /// classified as attacking, cooling down or moving, with its waypoint, a cover flag and a boss
    /// flag. In PvP it also notes whether enemies are ahead or behind.
    /// </summary>
    public void CheckEnemyStateInfo()
    {
        GameCharacter gameCharacter = null;
        Controller controller = null;
        Vector3 vector = Vector3.zero;
        float magnitude = 0f;
        float num = 0f;
        enemyState.Clear();
        bFrontEnemy = false;
        bBakcEnemy = false;
        // 110 degrees is the default back angle when no current waypoint gives one; an enemy
        // straight behind, at 180 degrees, counts as behind.
        float num2 = 110f;
        if (controlledCharacter.waypointCurrent != null)
        {
            num2 = controlledCharacter.waypointCurrent.inverseBackAngle;
        }
        List<GameActor> list = controlledCharacter.teamInfo.enemies;
        if (Util.IsIndividualPlay())
        {
            list = enemies_FFA;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                continue;
            }
            gameCharacter = list[i] as GameCharacter;
            if ((gameCharacter == null || gameCharacter == controlledCharacter) || gameCharacter.IsDead())
            {
                continue;
            }
            // Characters with these two tags are never treated as enemies.
            if (gameCharacter.tag == "InterActiveGuardObject" || gameCharacter.tag == "SwissTeam")
            {
                continue;
            }
            if (Util.IsGameEngineDev() && controlledCharacter.IsSameTeam(gameCharacter))
            {
                continue;
            }
            controller = gameCharacter.Controller;
            if (controller.Pause)
            {
                continue;
            }
            vector = gameCharacter.collisionCenter - controlledCharacter.collisionCenter;
            magnitude = vector.magnitude;
            if (magnitude > SightRange)
            {
                continue;
            }
            if (bPvP_Play)
            {
                num = Vector3.Angle(vector, controlledCharacter.forward);
                if (num > num2)
                {
                    bBakcEnemy = true;
                }
                else
                {
                    bFrontEnemy = true;
                }
            }
            EnemyStateInfo enemyStateInfo = new EnemyStateInfo();
            InitialEnemyStateInfo(enemyStateInfo);
            enemyStateInfo.gameChar = gameCharacter;
            enemyStateInfo.distance = magnitude;
            enemyStateInfo.wp = null;
            // bObstacle is true when the line of sight to the enemy's head or aim point is
            // blocked.
            enemyStateInfo.bObstacle = CheckTargetCollision(gameCharacter, false);
            // Human enemies: in a skill or firing while idle counts as attacking, waypoint or
            // location movement as moving, and anything else as cooling down.
            if (gameCharacter.humanComp)
            {
                CharacterHuman characterHuman = (CharacterHuman)gameCharacter;
                if (characterHuman.skillManager != null && characterHuman.skillManager.IsInSkillState)
                {
                    enemyStateInfo.bAttacking = true;
                }
                else
                {
                    switch (characterHuman.eMovingState)
                    {
                        case EMovingState.Idle:
                            if (characterHuman.eActionState == EActionState.Fire)
                            {
                                enemyStateInfo.bAttacking = true;
                            }
                            else
                            {
                                enemyStateInfo.bCoolTiming = true;
                            }
                            break;
                        case EMovingState.CoverMove:
                            enemyStateInfo.bCoolTiming = true;
                            break;
                        case EMovingState.MoveWayPoint:
                        case EMovingState.MoveToLocation:
                            enemyStateInfo.bMoving = true;
                            break;
                        default:
                            enemyStateInfo.bCoolTiming = true;
                            break;
                    }
                }
                // The enemy's waypoint is its destination when it has one, otherwise its current
                // waypoint; CheckForceMove compares it with ours.
                if (characterHuman.waypointTo == null)
                {
                    enemyStateInfo.wp = characterHuman.waypointCurrent;
                }
                else
                {
                    enemyStateInfo.wp = characterHuman.waypointTo;
                }
            }
            else if (gameCharacter.skillManager != null && gameCharacter.skillManager.IsInSkillState)
            {
                // Non-human enemies count as attacking only during a skill while neither moving
                // nor idle.
                if (controller.MoveStartByNavi || controller.StartMoveByPath)
                {
                    enemyStateInfo.bMoving = true;
                }
                else if (controller.bIdle)
                {
                    enemyStateInfo.bCoolTiming = true;
                }
                else
                {
                    enemyStateInfo.bAttacking = true;
                }
            }
            else
            {
                enemyStateInfo.bCoolTiming = true;
            }
            if (gameCharacter.eActorRole == ActorRole.BossMonster)
            {
                enemyStateInfo.bBoss = true;
            }
            enemyState.Add(enemyStateInfo);
        }
    }

    /// <summary>
    /// Casts a ray from eye height to the target on the ground layer mask. A hit means blocked,
    /// except when the collider is tagged as a guard object. bView true aims at the aim target
    /// only, false prefers the head transform.
    /// </summary>
    private bool CheckTargetCollision(GameCharacter gChar, bool bView)
    {
        RaycastHit hitInfo;
        Vector3 aimTarget;
        if (bView)
        {
            aimTarget = gChar.GetAimTarget();
        }
        else
        {
            aimTarget = gChar.GetAimTarget();
            if (gChar.Controller != null && gChar.Controller.headObjectTr != null)
            {
                aimTarget = gChar.Controller.headObjectTr.position;
            }
        }
        Vector3 from = controlledCharacter.position + base.transform.up * correctionEyePoint;
        Vector3 vector = aimTarget - from;
        float maxDistance = vector.magnitude;
        if (Physics.Raycast(from, vector.normalized, out hitInfo, maxDistance, GameRayCheckLayer.GroundLayerMask))
        {
            if (hitInfo.collider.gameObject.CompareTag("InterActiveGuardObject") || hitInfo.collider.gameObject.CompareTag("GuardObject"))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the nearest living, uncloaked, unblocked enemy from the current list. For a boss it
    /// also picks a hit box to aim at, then notifies the base. The target ends as null when no
    /// record qualifies.
    /// </summary>
    public void GetTargetMonster()
    {
        float num = float.PositiveInfinity;
        targetChar = null;
        for (int i = 0; i < enemyState.Count; i++)
        {
            if (!enemyState[i].gameChar.IsDead() && !enemyState[i].gameChar.IsCloacking() && !enemyState[i].bObstacle && enemyState[i].distance < num)
            {
                targetChar = enemyState[i].gameChar;
                num = enemyState[i].distance;
            }
        }
        if (!(targetChar == null))
        {
            targetCharAimPositionTr = null;
            if (targetChar.eActorRole == ActorRole.BossMonster)
            {
                targetCharAimPositionTr = GetBossTargetPosition(targetChar);
            }
            OnNotifyEnemyChanged(targetChar);
        }
    }

    /// <summary>
    /// Returns the first living boss in list order, or null.
    /// </summary>
    private GameCharacter GetBossCharacter()
    {
        for (int i = 0; i < enemyState.Count; i++)
        {
            if (!enemyState[i].gameChar.IsDead() && enemyState[i].gameChar.eActorRole == ActorRole.BossMonster)
            {
                return enemyState[i].gameChar;
            }
        }
        return null;
    }

    /// <summary>
    /// Works only when the boss's exact runtime type is MechCharacter with hit boxes. A draw of
    /// 0–99 no higher than weakFindAbility picks a weak box; for example, 10 gives an 11% chance.
    /// Otherwise any box is picked.
    /// </summary>
    private Transform GetBossTargetPosition(GameCharacter bossChar)
    {
        MechCharacter mechCharacter = null;
        if (bossChar.GetType() == typeof(MechCharacter))
        {
            mechCharacter = (MechCharacter)bossChar;
        }
        if (mechCharacter == null)
        {
            return null;
        }
        if (mechCharacter.hitBoxArray == null || mechCharacter.hitBoxArray.Length == 0)
        {
            return null;
        }
        int num = 0;
        int num2 = Random.Range(0, 100);
        if (num2 <= weakFindAbility && mechCharacter.weakBoxIndexList.Count > 0)
        {
            int index = Random.Range(0, mechCharacter.weakBoxIndexList.Count);
            num = mechCharacter.weakBoxIndexList[index];
            return mechCharacter.hitBoxArray[num].transform;
        }
        num = Random.Range(0, mechCharacter.hitBoxArray.Length);
        return mechCharacter.hitBoxArray[num].transform;
    }

    /// <summary>
    /// Ignores friendly fire and hits taken while dead. Every other hit raises the anger count.
    /// Attackers that are not characters stop processing there, without lifting the attack pause.
    /// </summary>
    public override void OnCharacterAttacked(GameActor attacker, DamageInstance dmgInstance)
    {
        base.OnCharacterAttacked(attacker, dmgInstance);
        if (controlledCharacter.IsSameTeam(attacker) || controlledCharacter.IsDead())
        {
            return;
        }
        subAngryGage++;
        if (attacker is GameCharacter)
        {
            _attacker = (GameCharacter)attacker;
        }
        else
        {
            return;
        }
        if (bPvP_Play)
        {
            CheckInverseByAttakedCharacterImmediate();
        }
        // When hit in cover, the current slot ends and a coin flip chooses between moving and
        // retaliating. Retaliation happens only if a visible target already exists.
        if (pHuman.eMovingState == EMovingState.CoverMove)
        {
            commandStateInfo[currentStateIndex].bStateOccur = false;
            commandStateInfo[currentStateIndex].timeInc = 0f;
            switch (UnityEngine.Random.Range(0, 10) % 2)
            {
                case 0:
                    ExcuteMoveState();
                    break;
                case 1:
                    if (targetChar != null && !targetChar.IsCloacking())
                    {
                        targetChar = _attacker;
                        OnNotifyEnemyChanged(targetChar);
                        ExcuteAttackState(true);
                    }
                    break;
            }
        }
        bPauseAttack = false;
    }

    /// <summary>
    /// Reverses along the waypoints at once if the attacker is in sight range, the bot is not
    /// moving along waypoints, and the attacker lies beyond the back angle.
    /// </summary>
    private void CheckInverseByAttakedCharacterImmediate()
    {
        float num = 110f;
        Vector3 vector = Vector3.zero;
        float magnitude = 0f;
        float num2 = 0f;
        num = ((!(controlledCharacter.waypointCurrent != null)) ? 110f : controlledCharacter.waypointCurrent.inverseBackAngle);
        if (_attacker == null)
        {
            return;
        }
        if (_attacker.IsDead())
        {
            return;
        }
        vector = _attacker.collisionCenter - controlledCharacter.collisionCenter;
        magnitude = vector.magnitude;
        if (!(magnitude > SightRange) && controlledCharacter.eMovingState != EMovingState.MoveWayPoint)
        {
            num2 = Vector3.Angle(vector, controlledCharacter.forward);
            if (num2 > num)
            {
                InverseWayPoint();
            }
        }
    }

    /// <summary>
    /// Repeats the back-angle reversal check every second while the attacker is alive, in range and
    /// not blocked, and suppresses the cover-state check during that time.
    /// </summary>
    private IEnumerator CheckInverseByAttakedCharacter()
    {
        bPauseInverseCheck = true;
        float checkAngle = 110f;
        bool bExit = false;
        Vector3 direction = Vector3.zero;
        float dist = 0f;
        float angle = 0f;
        while (true)
        {
            if (controlledCharacter.waypointCurrent != null)
            {
                checkAngle = controlledCharacter.waypointCurrent.inverseBackAngle;
            }
            else
            {
                checkAngle = 110f;
            }
            if (_attacker == null)
            {
                bExit = true;
            }
            else
            {
                if (_attacker.IsDead())
                {
                    bExit = true;
                }
                direction = _attacker.collisionCenter - controlledCharacter.collisionCenter;
                dist = direction.magnitude;
                if (dist > SightRange)
                {
                    bExit = true;
                }
                if (CheckTargetCollision(_attacker, true))
                {
                    bExit = true;
                }
            }
            if (bExit)
            {
                break;
            }
            if (controlledCharacter.eMovingState != EMovingState.MoveWayPoint)
            {
                angle = Vector3.Angle(direction, controlledCharacter.forward);
                if (angle > checkAngle)
                {
                    InverseWayPoint();
                }
            }
            yield return new WaitForSeconds(1f);
        }
        bPauseInverseCheck = false;
    }

    /// <summary>
    /// Only stores the request; the next JudgeState and ExcuteMoveState carry it out.
    /// </summary>
    public void Rush(CoverPoint cp)
    {
        rushWayPoint = cp;
        bRush = true;
    }

    /// <summary>
    /// Polls every frame and lifts Hold as soon as the character stops moving.
    /// </summary>
    private IEnumerator CheckMovingStateAndRelaseHold()
    {
        while (true)
        {
            if (!controlledCharacter.IsMoving())
            {
                Hold = false;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Requests a waypoint reversal toward the direction opposite the character's facing; it does
    /// nothing for characters that are not human.
    /// </summary>
    private void InverseWayPoint()
    {
        if (!(pHuman == null))
        {
            Vector3 vector = controlledCharacter.forward * -1f;
            pHuman.InverseWayPointRoutine(vector);
        }
    }

    /// <summary>
    /// Reports whether the most recently started slot is still running; -1 means none.
    /// </summary>
    public bool CheckCurrentState()
    {
        if (currentStateIndex == -1)
        {
            return false;
        }
        return commandStateInfo[currentStateIndex].bStateOccur;
    }
}
