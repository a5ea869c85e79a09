/*
 * Drives a cover-shooter character, player or AI: waypoint moves on a NavMesh, a five-state action
 * machine (Idle, Fire, Reload, ChangeWeapon, Interaction), upper-body animator blending, raycast
 * aiming, and packets for fire, action-state and facing changes. OnInput either feeds an FSM
 * command string to EventActionProcess, which asks _GetChangedActionState for the next state, or
 * handles movement, camera, skills and bomb interaction itself. ActorTick polls the current action
 * state each tick. Each waypoint move runs in the MovingWayPoint coroutine, which first relinks a
 * per-actor virtual waypoint so a move cut short by firing can continue. Death freezes input and
 * animator flags, and Resurrect waits for that clean-up before respawning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ActorStateDefine;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.InGame.Mode;
using Assets.Scripts.Scenes;
using Assets.Scripts.Sound;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.AI;

public class CharacterHuman : GameCharacter
{
    /// <summary>
    /// Shapes the aim pitch blend value in GetPitchRatio. The curve is sampled at a point between 0
    /// and 1 and multiplied into the linear ratio of pitch angle over 90 degrees.
    /// </summary>
    public AnimationCurve AimPitchCurve;
    /// <summary>
    /// Extra aim offset in degrees. The x value is added to the root bone yaw in LateUpdate, and
    /// the y value is added to the pitch in SetAimAnim. _EnterActionState rewrites it on entering
    /// Fire and mirrors x when the hands are flipped.
    /// </summary>
    public Vector2 AimOffsetAdj = Vector2.zero;
    /// <summary>
    /// Copy of AimOffsetAdj taken in StartActor. When the hands flip, the mirrored x is derived
    /// from this copy rather than from AimOffsetAdj itself, so repeated Fire entries don't flip x
    /// back and forth.
    /// </summary>
    Vector2 originAimOffsetAdj = Vector2.zero;
    /// <summary>
    /// The three layer names are matched against the Animator layers in StartActor to find
    /// iDamageAnimLayerIndex, iFireAnimLayerIndex and iUpperAnimLayerIndex. A name with no matching
    /// layer leaves its index at -1, and the code using that layer then does nothing.
    /// </summary>
    public string strDamageAnimLayerName;
    public string strFireAnimLayerName;
    public string strUpperAnimLayerName;

    const float c_fw_epsilon = -0.5f;

    [HideInInspector]
    public bool bArriveNetPlayer;
    [HideInInspector]
    public bool bCharacterByFriendDB;

    [HideInInspector]
    public bool bCutsceneInputDisable;
    [HideInInspector]
    public bool bDisableAim;
    [HideInInspector]
    public bool bDisableFireInput;
    /// <summary>
    /// Set and cleared by ActionControl events 100 and 101 in OnActorEvent. While it is true,
    /// CheckDistanceDisableInMoving returns true for the whole move. That makes OnInput drop move
    /// commands during a waypoint move, and it keeps _CheckFire from stopping the move to shoot.
    /// </summary>
    public bool bDisableKeyInputInMoving;
    /// <summary>
    /// False on entering Fire. _OnActionUpdateFire sets it only after the camera transition time
    /// has passed and the animator is neither still entering the Fire state nor playing Reload on
    /// layer 1. ExitFireState and Resurrect reset it, so each Fire entry re-arms once.
    /// </summary>
    [HideInInspector]
    public bool bEnableFire;

    /// <summary>
    /// True after _MoveStopByFire, while the actor stands between waypoints on the virtual
    /// waypoint. InverseWayPointRoutine and SetInverseByPacket then use virtualWaypPointForward
    /// instead of the waypoint's forward, and CheckJumpMove refuses jumps. It is cleared on
    /// arrival.
    /// </summary>
    [HideInInspector]
    public bool bNotWayPoint;
    [HideInInspector]
    public bool bTargetAimed;

    [HideInInspector]
    public bool bTutorialNotMove;
    [HideInInspector]
    public bool bTutorialUseSkillCheckButton;
    [HideInInspector]
    public int tutorialSkillArrayIndex;
    [HideInInspector]
    public bool bChangeWeaponEnable = true;
    /// <summary>
    /// Camera transition seconds, indexed by the integer value of an action state in
    /// _StartCameraTrasition, _OnActionUpdateIdle and _OnActionUpdateFire. The array has six
    /// entries, so every state passed in must have a value below 6.
    /// </summary>
    public float[] cameraTransitionTime = new[] { 0.13f, 0.05f, 0.2f, 0.0f, 0.0f, 0.0f };
    [System.NonSerialized]
    [HideInInspector]
    public RotatorConstraint defaultViewLimit = new RotatorConstraint();

    public EActionState eActionState;
    public GunSkillManager gunSkillManager;

    [HideInInspector]
    public float interactionTime;
    /// <summary>
    /// Rotation speed used only while turning to face the opposite way along the waypoint forward,
    /// in CheckInverseResult and SetInverseByPacket. The normal speed comes back from
    /// backupRotationSpeed when the actor arrives at a waypoint.
    /// </summary>
    public float inverseRotationSpeed = 1000f;

    [HideInInspector]
    public int playerSeatIndex;

    /// <summary>
    /// Team filter passed to the waypoint indicator drawing and to GetWayPointIndigatorMode.
    /// GameStart sets it to -1, then to this actor's TeamID in team play.
    /// </summary>
    [HideInInspector]
    public int pvp_CheckTeamID_UseWaypoint = -1;

    /// <summary>
    /// CheckDistanceDisableInMoving ignores input within slidingDistance plus 0.5 of the agent
    /// destination. With the default of 1.5, that is the last 2 units of a move.
    /// </summary>
    public float slidingDistance = 1.5f;

    [HideInInspector]
    public Assets.Scripts.User.UserSlotType backUpuserSlotType;

    /// <summary>
    /// Child WayPoint built by MakeVirtualWayPoint. At each move start, SetVirtualWayPoint rewrites
    /// its links and makes it waypointCurrent, so the actor leaves from a node that links back to
    /// where it came from even when it stopped between real waypoints.
    /// </summary>
    [HideInInspector]
    public WayPoint virtualWayPoint;

    [HideInInspector]
    public PlayerRagdoll playerRagdollComp;

    GameActor TargetAimedActor;
    Transform rootTr;

    /// <summary>
    /// Seconds spent in the current action state. _EnterActionState resets it to 0 and
    /// _OnActionUpdate advances it. The Fire update compares it with the camera transition time,
    /// and the Reload and ChangeWeapon updates wait until it passes 0.1.
    /// </summary>
    float _actionStateTime;
    /// <summary>
    /// Set when _MoveStopByFire interrupts a waypoint move. SetVirtualWayPoint then builds the
    /// virtual links from the waypoints passed during the move, and ExitFireState or a started
    /// skill clears it.
    /// </summary>
    bool bNaviMoveStopByFire;
    /// <summary>
    /// True until the first arrival in CoverMove. That arrival unlocks input and axis input, turns
    /// off god mode and starts mercenary self control. It also keeps SetVirtualWayPoint from
    /// drawing indicators on the first move target.
    /// </summary>
    bool bStartFirstMove;
    bool bAutoReloadWhenChangeWeapon;
    bool bUnderSnipeFireReady;
    bool bReloadOccur;
    Weapon reloadWeapon;

    /// <summary>
    /// Horizontal unit direction from the previous waypoint to the move target, computed in
    /// SetVirtualWayPoint. The virtual waypoint faces this way, and the inverse checks use it while
    /// bNotWayPoint is set.
    /// </summary>
    Vector3 virtualWaypPointForward;
    /// <summary>
    /// Point 1.5 units ahead of the actor, set in CheckJumpMove. The JumpMovingPosition coroutine
    /// slides the actor to it between the MovingStartOnJump and MovingEndOnJump animation events.
    /// </summary>
    Vector3 slideStandMoveTargrt;
    bool bFirstMoveArrived;
    bool bJumpRun;
    bool bEnd;
    /// <summary>
    /// True while the actor faces against the current waypoint's forward. CheckInverseResult and
    /// SetInverseByPacket toggle it only when the new result differs. It blocks jump runs and flips
    /// the facing that RotateByCoverPoint uses for non-local actors.
    /// </summary>
    bool bInverseWP;
    /// <summary>
    /// Rotation speed captured in StartActor. MovingWayPoint overwrites fRotationSpeed to match
    /// path time and restores this value on arrival.
    /// </summary>
    float backupRotationSpeed;
    /// <summary>
    /// Copied from the battle info in StartActor. When true, obstacle avoidance is on, the
    /// NavMeshAgent stays enabled after arrival, and the jump events toggle the agent off and on
    /// around the slide.
    /// </summary>
    bool bConflictBetweenCharacter;
    /// <summary>
    /// Turned on only in SpawnPlayerStartAndMove, for the local player whose spawn destination is a
    /// MultyCoverPoint. It switches move-target lookup to GetWayPointIndigatorMode and makes
    /// SetVirtualWayPoint copy the target's links instead of building them from the move direction.
    /// </summary>
    bool bDrawIndigatorMode;
    bool bIndigatorCheck;
    bool bDisableIdle;

    /// <summary>
    /// Delayed fire for AI and mercenaries with sniper, rocket or shotgun. The first flag is raised
    /// when Fire arms, and the second is raised when the random delay coroutine finishes. A shot
    /// goes out only when both are true, and then both are cleared.
    /// </summary>
    bool bAI_Character_Delay_Fire;
    bool bAI_Character_Delay_Fire_Finish;
    /// <summary>
    /// Burst state for sniper-type weapons in burst mode. Ready keeps the Fire state alive.
    /// CheckBurstModeFireButton sets Enable when the button is up and turns the next press into
    /// Occur, which _OnActionUpdateFire consumes as one shot.
    /// </summary>
    bool bBurstReady;
    bool bBurstShotOccur;
    bool bBurstShotEnable;

    /// <summary>
    /// Set by CheckAnimatorFlag about one second after StopAnimatorTransition. CheckStartResurrect
    /// waits for it unless forced, so a respawn never starts while the death clean-up is still
    /// clearing animator flags.
    /// </summary>
    bool bResurrectEnable;
    /// <summary>
    /// Set by SetNewPlayerStartInformation when a dead actor gets a new player start in coop mode.
    /// SubResurrect then forces the PlayerStart respawn type once and clears the flag.
    /// </summary>
    bool bChangeLine;
    bool bFastBackRotation;
    bool bThrowEnable;

    /// <summary>
    /// Links chosen at the last stop by fire. SetVirtualWayPointWhenMoveStopFire reuses them when
    /// the actor stops again while heading back to the only waypoint it passed.
    /// </summary>
    WayPoint backupFoward;
    WayPoint backupBackward;
    WayPoint vertualWPlinkLeft;
    WayPoint vertualWPlinkRight;
    /// <summary>
    /// Widest left and right angles found so far during one SetVirtualWaypointLeftRight pass. They
    /// are reset to 0 before the four SubSetVirtualWaypointLeftRight calls.
    /// </summary>
    float tempRightAngle;
    float tempLeftAngle;

    /// <summary>
    /// Direction index of the last move command. SetVirtualWayPoint links the virtual waypoint for
    /// 0 (forward), 1, 2 and 3 (back); -1 or any other value leaves every link null. CheckJumpMove
    /// refuses jumps when it is 3.
    /// </summary>
    int iMoveCoverDirection = -1;
    /// <summary>
    /// Recoil returned by the weapon in FixedUpdate. The camera gets it there, and SetAimAnim adds
    /// its x value to the aim pitch.
    /// </summary>
    Vector3 resultRecoilVector = Vector3.zero;
    /// <summary>
    /// Link direction the view currently points at around the waypoint.
    /// GetWaypointInformationByViewDir redraws the indicators only when it changes, and moves and
    /// warps reset it to None so the next check redraws.
    /// </summary>
    EWayPointLinkDir baseWaypoint = EWayPointLinkDir.None;
    /// <summary>
    /// Bounds in seconds of the random delay before an AI sniper, rocket or shotgun shot.
    /// SetAICharacter_FireDeleayTime can change them.
    /// </summary>
    float AI_SnipeFireDelayMinTime = 1f;
    float AI_SnipeFireDelayMaxTime = 2f;
    /// <summary>
    /// Distance the fire origin is pushed along the aim direction in SetWeaponTarget. StartActor
    /// sets it to 0 for mercenary AI, whose shots then start at the aim origin.
    /// </summary>
    float adjustFireFrom = 1.5f;
    /// <summary>
    /// Waypoints the actor has left during moves since its last arrival. SetVirtualWayPoint appends
    /// the start point, and SetVirtualWayPointWhenMoveStopFire searches it for a backward link.
    /// Arrival, escape and stop relinking clear it.
    /// </summary>
    List<WayPoint> wayPointListOnMove = new List<WayPoint>();

    short _kill;
    short _death;
    short _assist;

    public CharacterHuman()
    {
    }

    public UserSlotType userSlotType { get; set; }

    public bool IsReloading
    {
        get { return bReloadOccur; }
    }

    [HideInInspector]
    public short kill
    {
        get { return _kill; }
        // Caps the count at 999, so setting 1200 stores 999. A negative value is stored unchanged
        // because only the upper bound is checked. death and assist use the same rule.
        set { _kill = Math.Min(value, (short)999); }
    }

    [HideInInspector]
    public short death
    {
        get { return _death; }
        set { _death = Math.Min(value, (short)999); }
    }

    [HideInInspector]
    public short assist
    {
        get { return _assist; }
        set { _assist = Math.Min(value, (short)999); }
    }

    [HideInInspector]
    public InteractionBase InteractionObject { get; set; }

    /// <summary>
    /// Shared by every CharacterHuman. AwakeActor clears both only when the awaking actor is the
    /// local player's.
    /// </summary>
    public static GameCharacter LastKiller { get; internal set; }

    public static GameCharacter LastVictim { get; internal set; }

    /// <summary>
    /// Sets the actor up locked and invulnerable: input, axis input and god mode stay on until the
    /// first arrival in CoverMove clears them. It also creates the virtual waypoint and the gun
    /// skill manager, which later per-frame code for the local player uses.
    /// </summary>
    public override void AwakeActor()
    {
        base.AwakeActor();

        // The agent must not turn the actor; RotateTo and the view code do that, and every
        // moving-state handler keeps this off.
        if (naviAgent != null)
            naviAgent.updateRotation = false;
        defaultViewLimit.CopyFrom(rViewRotationLimit);

        rootTr = GetBoneTransform("Root");

        userSlotType = UserSlotType.DisableSlot;

        bAvoidDeadState = true;

        MakeVirtualWayPoint();

        humanComp = true;
        bChangeWeaponEnable = true;

        gunSkillManager = new GunSkillManager(this);

        kill = 0;
        death = 0;
        assist = 0;

        bLockAxisInput = true;
        bLockInput = true;
        bGodMode = true;

        bStartFirstMove = true;
        bFirstMoveArrived = false;

        playerRagdollComp = gameObject.GetComponent<PlayerRagdoll>();

        if (playerRagdollComp != null)
        {
            playerRagdollComp.InitialPlayerRagdoll(this);
            // The ragdoll is enabled only in PVP play with Ultra or higher graphic quality. Other
            // actors die by animation alone.
            if (Util.IsPVPModePlay())
            {
                Option o = Core.Singleton.Get<Option>();
                if (o != null && o.GraphicQuality >= GraphicQuality.Ultra) bPlayerRagdollEnable = true;
            }
        }

        SetShowTargetWaypoint(false);

        if (IsMyPlayerActor())
        {
            LastKiller = null;
            LastVictim = null;
        }
    }

    public override bool IsDead()
    {
        // An escaped actor counts as dead, so every IsDead guard in this class also stops input,
        // sends and resurrect steps after OnEscape.
        return base.IsDead() || IsEscaped;
    }

    /// <summary>
    /// Creates the virtual waypoint as a child of the actor at its local origin. LinkForward gets
    /// exactly one slot because the relinking code writes and reads only index 0.
    /// </summary>
    void MakeVirtualWayPoint()
    {
        GameObject go = new GameObject("VirtualWayPoint");
        go.transform.parent = transform; // Actor 밑에다 만들어 버리자.
        go.transform.position = Vector3.zero;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        virtualWayPoint = go.AddComponent<WayPoint>();
        if (virtualWayPoint != null)
        {
            virtualWayPoint.Usable = true;
            virtualWayPoint.PlayerUse = true;
            virtualWayPoint.LinkForward = new WayPoint[1];
            virtualWayPoint.coverStyle = EWayPointCoverStyle.stand;
            virtualWayPoint.coverDirection = EWayPointCoverDirectionStyle.Center;
        }
    }

    /// <summary>
    /// Gives the virtual waypoint a disabled LineRenderer that uses the source waypoint's material.
    /// It runs only if the source draws indicators, and only once, because a second call finds the
    /// renderer already there.
    /// </summary>
    void AddLineRendererOnVirtualWayPoint(WayPoint wp)
    {
        if (!wp.bIndigator) return;
        if (virtualWayPoint.indigatorLinRender != null) return;
        virtualWayPoint.indigatorLinRender = virtualWayPoint.gameObject.AddComponent<LineRenderer>();

        if (virtualWayPoint.indigatorLinRender == null) return;

        virtualWayPoint.indigatorLinRender.material = wp.indigatorLinRender.material;
        virtualWayPoint.indigatorLinRender.castShadows = false;
        virtualWayPoint.indigatorLinRender.receiveShadows = false;
        virtualWayPoint.indigatorLinRender.useWorldSpace = true;
        virtualWayPoint.indigatorLinRender.enabled = false;
        virtualWayPoint.bIndigator = true;
    }

    /// <summary>
    /// Resolves the animator layer indices by name. For the local player it picks a random win pose
    /// and relocks input. It also records the aim offset and rotation speed and applies the
    /// battle's character-collision rule to NavMesh obstacle avoidance.
    /// </summary>
    protected override void StartActor()
    {
        base.StartActor();

        if (Animator != null)
        {
            for (int i = 0; i < Animator.layerCount; i++)
            {
                string strLayerName = Animator.GetLayerName(i);
                if (strLayerName == strUpperAnimLayerName)
                {
                    iUpperAnimLayerIndex = i;
                }
                else if (strLayerName == strFireAnimLayerName)
                {
                    iFireAnimLayerIndex = i;
                }
                else if (strLayerName == strDamageAnimLayerName)
                {
                    iDamageAnimLayerIndex = i;
                }
            }

            if (IsMyPlayerActor())
            {
                float fi = 0f;
                // An integer from 0 to 99. The even half gives WinPoseType 1 and the odd half
                // gives 0, which is a 50/50 choice.
                int ri = UnityEngine.Random.Range(0, 100);
                if (ri % 2 == 0)
                {
                    fi = 1f;
                }
                Animator.SetFloat("WinPoseType", fi);
                bLockInput = true;
            }
        }
        originAimOffsetAdj = AimOffsetAdj;

        // A mercenary AI controller is told to make its first move here, and its fire origin is
        // not pushed forward.
        if (Controller != null)
        {
            MercenaryAIController mercengAIControl = Controller as MercenaryAIController;
            if (mercengAIControl != null)
            {
                mercengAIControl.SendFirstMoveEvent();
                adjustFireFrom = 0f;
            }
        }

        bEnd = false;

        backupRotationSpeed = fRotationSpeed;

        var currBattleInfo = Util.GetCurrBattleInfo();

        if (currBattleInfo != null)
        {
            if (currBattleInfo.conflictBetweenCharacter)
            {
                SetObstacleAvoidance(ObstacleAvoidanceType.MedQualityObstacleAvoidance);
            }
            else
            {
                SetObstacleAvoidance(ObstacleAvoidanceType.NoObstacleAvoidance);
            }

            bConflictBetweenCharacter = currBattleInfo.conflictBetweenCharacter;
        }
    }

    /// <summary>
    /// Full-path state hashes that are compared with AnimatorStateInfo.nameHash to detect the base
    /// layer Fire and Run states and the upper body Reload state.
    /// </summary>
    static int iFireStateHash = Animator.StringToHash("Base Layer.Fire");
    static int iRunStateHash = Animator.StringToHash("Base Layer.Run");
    static int iReloadStateHash = Animator.StringToHash("UpperBody.Reload");
    int iUpperAnimLayerIndex = -1;
    int iFireAnimLayerIndex = -1;
    int iDamageAnimLayerIndex = -1;
    float fTargetUpperWeight;
    float fCurrentUpperWeight;
    /// <summary>
    /// Upper layer weight change per second. At 10, a full blend from 0 to 1 takes 0.1 seconds.
    /// </summary>
    float fUpperWegithTransitionSpeed = 10.0f;
    /// <summary>
    /// Runs each actor tick: it first advances the upper-body blend, then polls the action state
    /// unless death has set bEnd, then checks demolition interaction. Last it refreshes the HUD for
    /// the local player, or the spectated actor's HUD while spectating.
    /// </summary>
    protected override void ActorTick(float timeDelta, float timeCurrent)
    {
        base.ActorTick(timeDelta, timeCurrent);

        UpdateUpperWeight(timeDelta);

        if (!bEnd)
            _OnActionUpdate();

        if (IsMyPlayerActor() && Util.IsDemolitionModePlay()) ActorTick_DemolitionMode(timeDelta);

        if (SpectatingHelper.IsSpectating)
        {
            if (!IsMyPlayerActor()) UpdateTargetUI();
        }
        else
        {
            if (IsMyPlayerActor()) UpdateMyUI();
        }
    }

    /// <summary>
    /// Each tick it finds the bomb the local player can interact with. A bomb qualifies if it is
    /// within 3 units, enabled, and hit by a 9-unit ray along the aim. Attackers see bombs not yet
    /// installed, and defenders see installed ones. Releasing the button or losing the target
    /// leaves the Interaction state.
    /// </summary>
    void ActorTick_DemolitionMode(float timeDelta)
    {
        if (IsMyPlayerActor() == false) return;

        bool bInteraction = true;

        // Cleared every tick so the target and button shown are rebuilt from scratch. The
        // Interaction input handler reads whatever this pass leaves.
        InteractionObject = null;
        GameUI.instance.ShowDemolitionBomb_Bt(false, false);

        if (Util.IsOffenceTeam())
        {
            var demMode = Util.GetGameMode<DemolitionMode>();
            if (demMode != null && demMode.IsAlreadyBombInstalled())
            {
                // Once a bomb is installed, attackers have nothing to interact with, so the search
                // is skipped.
                bInteraction = false;
            }
        }

        if (bInteraction)
        {
            LevelInfo info = GameEngine.instance.currentGameinfo.GetLevelInfo();
            foreach (DemolitionBomb bombItem in info.demolitionBombList)
            {
                Vector3 myPos = gameObject.transform.position;
                Vector3 posOfBomb = bombItem.gameObject.transform.position;
                // Squared distance, so the test 9.0 means closer than 3 units. For example, a bomb
                // 2.5 units away gives 6.25 and is checked.
                float DistBetweenItem = (myPos - posOfBomb).sqrMagnitude;
                if (DistBetweenItem < 9.0f)
                {
                    bool bEnableTarget = bombItem.IsEnableInteraction();
                    if (bEnableTarget == false) continue;

                    var rayDist = 9.0f; //대상간의 거리
                    RaycastHit info2;
                    // The mask holds only the bomb layer, so the ray ignores walls and characters
                    // and can reach a bomb behind them within 9 units.
                    int mask = 1 << GameRayCheckLayer.DemolitionBombLayerMask;
                    bool bHit = Physics.Raycast(currentWeapon.vFireFrom, GetAimDirection(), out info2,
                        rayDist, mask);

                    if (bHit)
                    {
                        GameObject obFireDest = info2.collider.gameObject;
                        var bomb = obFireDest.GetComponent<DemolitionBomb>();
                        if (bomb != null)
                        {
                            var bInstalled = bomb.IsBombInstalled();
                            if (Util.IsOffenceTeam())
                            {
                                //설치하지 않은것으로 체크.
                                if (bInstalled == false)
                                {
                                    GameUI.instance.ShowDemolitionBomb_Bt(true, true);
                                    InteractionObject = bomb;
                                }
                            }
                            else
                            {
                                // 수비베이스의 체크.
                                if (bInstalled == true)
                                {
                                    GameUI.instance.ShowDemolitionBomb_Bt(true, false);
                                    InteractionObject = bomb;
                                }
                            }
                        }

                        // The search stops at the first in-range bomb whose ray hits anything,
                        // even if the hit was not usable. Later bombs in the list are not checked
                        // that tick.
                        break;
                    }
                }
            }
        }

        // Interaction continues only while a target exists and the Interaction input is held.
        // Otherwise the hold timer resets and an active Interaction state returns to Idle.
        if (InteractionObject == null)
        {
            bInteraction = false;
        }
        else if (GameInput.Inputs[(int)EInputCommand.Interaction].bOn == false)
        {
            bInteraction = false;
        }

        // Request End Interaction
        if (bInteraction == false)
        {
            interactionTime = 0f;
            if (eActionState == EActionState.Interaction) EventActionProcess(eActionState, "ToState_Idle");
        }
    }

    /// <summary>
    /// For the local player, recoil is computed on the physics step and passed to the camera.
    /// SetAimAnim reads the same vector for the pitch.
    /// </summary>
    void FixedUpdate()
    {
        if (IsMyPlayerActor())
        {
            resultRecoilVector = currentWeapon.RecoilRoutine();

            if (currentCamera != null)
            {
                currentCamera.SetRecoil(resultRecoilVector);
            }
        }
    }

    /// <summary>
    /// In Idle, once no upper blend is in progress and animator layer 1 still has weight, it
    /// restores the Idle or Cover camera and blends the upper body out. The blend is immediate when
    /// standing and gradual in cover.
    /// </summary>
    void _OnActionUpdateIdle()
    {
        if (eMovingState == EMovingState.Idle)
        {
            if (!IsUpperAnimBlendTransition() && Animator.GetLayerWeight(1) > 0f)
            {
                ChangeCameraSet("Idle", cameraTransitionTime[(int)eActionState], GameInput);
                UpperAnimBlend(false, true);
            }
        }
        else if (eMovingState == EMovingState.CoverMove)
        {
            if (!IsUpperAnimBlendTransition() && Animator.GetLayerWeight(1) > 0f)
            {
                ChangeCameraSet("Cover", cameraTransitionTime[(int)eActionState], GameInput);
                UpperAnimBlend(false, false);
            }
        }
    }


    /// <summary>
    /// Works in two phases. While bEnableFire is false it waits for the camera transition and a
    /// settled animator, then arms the weapon, starting AI delay and burst tracking for sniper,
    /// rocket and shotgun. Once armed it triggers the shot or shots, sends aim sync, and returns to
    /// Idle when the fire hold ends and nothing is pending.
    /// </summary>
    void _OnActionUpdateFire()
    {
        if (Animator == null) return;
        AnimatorStateInfo stateInfo = Animator.GetCurrentAnimatorStateInfo(0);
        AnimatorTransitionInfo transInfo = Animator.GetAnimatorTransitionInfo(0);

        if (!bEnableFire)
        {
            if (_actionStateTime >= cameraTransitionTime[(int)eActionState])
            {
                // 라이플 예외상황에 들어가면 상체가 1로 셋팅 된 경우가 일어나서 설정 오류 방지
                bool bUpperOK = true;
                // With the upper weight already at 1 while layer 1 is still transitioning, arming
                // waits a tick so the fire pose does not start mid-blend.
                if (fCurrentUpperWeight == 1 && Animator.IsInTransition(1))
                    bUpperOK = false;

                if (bUpperOK)
                {
                    bEnableFire = true;
                    // A transition with a nonzero normalized time out of the Fire state means the
                    // Fire animation is not settled, so arming is retried next tick.
                    if (transInfo.normalizedTime != 0.0f && stateInfo.nameHash == iFireStateHash)
                    {
                        bEnableFire = false;
                    }

                    if (Animator.GetCurrentAnimatorStateInfo(1).nameHash == iReloadStateHash)
                    {
                        bEnableFire = false;
                    }

                    if (bEnableFire)
                    {
                        // Without aiming, the weapon is marked ready right away. The firing phase
                        // then shoots whatever the base layer state is.
                        if (bDisableAim)
                        {
                            bUnderSnipeFireReady = true;
                        }
                        else if (currentWeapon.eType == EWeaponType.Sniper ||
                                 currentWeapon.eType == EWeaponType.Rocket ||
                                 currentWeapon.eType == EWeaponType.Shotgun)
                        {
                            if (IsAIPlayerActor() || bMercenaryAIControlled)
                            {
                                bAI_Character_Delay_Fire = true;
                                bAI_Character_Delay_Fire_Finish = false;
                                StartCoroutine(AI_Character_Delay_FireTimeCheck(
                                    UnityEngine.Random.Range(AI_SnipeFireDelayMinTime, AI_SnipeFireDelayMaxTime)));
                            }

                            if (currentWeapon.eShotMode == EShotMode.Burst)
                            {
                                bBurstReady = true;
                                bBurstShotOccur = false;
                                bBurstShotEnable = false;
                                StartCoroutine("CheckBurstModeFireButton");
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (!currentWeapon.InFireState)
            {
                // A shot can start when the base layer is in Fire or Run, or when a sniper-type
                // shot is already pending.
                if (stateInfo.nameHash == iFireStateHash || stateInfo.nameHash == iRunStateHash || bUnderSnipeFireReady)
                {
                    if (currentWeapon.eType == EWeaponType.Sniper || currentWeapon.eType == EWeaponType.Rocket ||
                        currentWeapon.eType == EWeaponType.Shotgun)
                    {
                        // Sniper, rocket and shotgun fire once per trigger. The local player fires
                        // on release of Fire1, or on each press CheckBurstModeFireButton reports
                        // in burst mode. AI waits for its delay. Other non-local actors in single
                        // play, and AI player actors, fire at once.
                        bool bFire = false;
                        bUnderSnipeFireReady = true;
                        if (!bMercenaryAIControlled && IsMyPlayerActor()) // 플레이어 조작
                        {
                            if (GameInput != null)
                            {
                                if (bBurstReady)
                                {
                                    if (bBurstShotOccur)
                                    {
                                        bFire = true;
                                        bBurstShotOccur = false;
                                    }
                                }
                                else
                                {
                                    if (!GameInput.GetButton(EInputCommand.Fire1)) bFire = true;
                                }
                            }
                        }
                        else if (bAI_Character_Delay_Fire) //AI
                        {
                            if (bAI_Character_Delay_Fire_Finish)
                            {
                                bFire = true;
                                bAI_Character_Delay_Fire = false;
                                bAI_Character_Delay_Fire_Finish = false;
                                bBurstReady = false;
                            }
                        }
                        else if (Util.IsSinglePlay())
                        {
                            bFire = true;
                        }
                        else if (IsAIPlayerActor())
                        {
                            bFire = true;
                        }

                        if (bFire)
                        {
                            bUnderSnipeFireReady = false;
                            // A successful start sends the shot at once. bSendNow bypasses the 0.2
                            // second throttle, and the last flag marks it as a snipe start.
                            if (currentWeapon.StartFire())
                            {
                                if (_AvailableSending(true))
                                {
                                    Quaternion aimQuat = GetAimRotation();
                                    _SendShootInfo(aimQuat.eulerAngles.x, aimQuat.eulerAngles.y,
                                        currentWeapon.vFireDest, rAimOffset.Pitch, rAimOffset.Yaw, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Automatic weapons start firing every tick the weapon is out of its fire
                        // state. The same throttled sync below covers their aim.
                        currentWeapon.StartFire();
                    }
                }
            }
        }

        // Throttled aim sync while firing, about five packets a second. It runs only in network
        // play for the local actor.
        if (_AvailableSending())
        {
            Quaternion aimQuat = GetAimRotation();
            _SendShootInfo(aimQuat.eulerAngles.x, aimQuat.eulerAngles.y, currentWeapon.vFireDest,
                rAimOffset.Pitch, rAimOffset.Yaw, false);
        }

        // When the fire hold ends, the state returns to Idle unless a snipe or burst shot is
        // pending or AutoReload has taken over.
        if (!IsFireStateHold())
        {
            if (!bUnderSnipeFireReady && !bBurstReady && !AutoReload())
                EventActionProcess(eActionState, "ToState_Idle");
        }
    }

    /// <summary>
    /// Polls Fire1 each frame while burst mode is ready. A release arms the next press, and that
    /// press becomes one shot flag, so holding the button fires once. It stops when burst is
    /// cancelled, input is gone or the magazine is empty.
    /// </summary>
    IEnumerator CheckBurstModeFireButton()
    {
        while (true)
        {
            if (bBurstReady == false)
                yield break;
            if (GameInput == null) yield break;

            if (GameInput.GetButton(EInputCommand.Fire1))
            {
                if (bBurstShotEnable)
                {
                    bBurstShotOccur = true;
                    bBurstShotEnable = false;
                }
            }
            else
            {
                bBurstShotEnable = true;
            }

            if (currentWeapon.iRemainAmmun <= 0)
            {
                bBurstReady = false;
            }

            yield return null;
        }
    }


    //샷건과 저격딜레이 부분
    IEnumerator AI_Character_Delay_FireTimeCheck(float delayTime)
    {
        // Waits the random AI delay. _OnActionUpdateFire then fires and clears both AI delay
        // flags.
        yield return new WaitForSeconds(delayTime);
        bAI_Character_Delay_Fire_Finish = true;
    }

    /// <summary>
    /// Minimum seconds between periodic aim sync packets.
    /// </summary>
    float _fireSyncInterval = 0.2f;
    float _fireSyncElapse;

    /// <summary>
    /// Decides whether to send now. It returns false in single play and for non-local actors, and
    /// otherwise adds the frame time. It sends when more than 0.2 seconds have built up, about 13
    /// frames at 60 fps, or when forced. Both cases reset the timer.
    /// </summary>
    bool _AvailableSending(bool bSendNow = false)
    {
        if (Util.IsSinglePlay()) return false;
        if (!IsMyPlayerActor()) return false;

        _fireSyncElapse += Time.deltaTime;

        if (_fireSyncElapse > _fireSyncInterval || bSendNow)
        {
            _fireSyncElapse = 0f;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Packet: net id, SYNC_FIREINFO, aim x and y Euler angles, fire destination, aim offset pitch
    /// and yaw, and the snipe start flag. A dead actor sends nothing.
    /// </summary>
    void _SendShootInfo(float aimX, float aimY, Vector3 firePos, float pitch, float yaw, bool bSnipeStartFire)
    {
        if (IsDead()) return;
        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write(uNetId);
        packet.Write((ushort)P2PItemCode.SYNC_FIREINFO);
        packet.Write(aimX);
        packet.Write(aimY);
        packet.Write(firePos);
        packet.Write(pitch);
        packet.Write(yaw);
        packet.Write(bSnipeStartFire); // 저격무기의 경우에만 정확히 보낸거임.... 나머지는 이전 방식 그대로임. 
        gameNet.TCP.SendPacket(Assets.Scripts.Cores.Networks.PacketType.Game);
    }

    /// <summary>
    /// Packet: net id, SYNC_THROWOBJECT, skill factory index and target position. It does nothing
    /// once the actor is dead or escaped.
    /// </summary>
    public void _SendThrowInfo(int skillFactoryIndex, Vector3 targetPos)
    {
        if (IsDead()) return;
        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write(uNetId);
        packet.Write((ushort)P2PItemCode.SYNC_THROWOBJECT);
        packet.Write(skillFactoryIndex);
        packet.Write(targetPos);
        gameNet.TCP.SendPacket(Assets.Scripts.Cores.Networks.PacketType.Game);
    }

    /// <summary>
    /// After 0.1 seconds in the state, it waits for the layer 1 clip to pass its end with no
    /// transition running, then goes back to Idle. The short wait keeps a clip already past its end
    /// at entry from ending the state at once.
    /// </summary>
    void _OnActionUpdateReload()
    {
        if (_actionStateTime > 0.1f)
        {
            if (Animator.GetCurrentAnimatorStateInfo(1).normalizedTime > 1f &&
                !Animator.IsInTransition(1))
                EventActionProcess(eActionState, "ToState_Idle");
        }
    }

    void _OnActionUpdateChangeWeapon()
    {
        if (_actionStateTime > 0.1f)
        {
            if (Animator.GetCurrentAnimatorStateInfo(1).normalizedTime > 1f &&
                !Animator.IsInTransition(1))
                EventActionProcess(eActionState, "ToState_Idle");
        }
    }

    /// <summary>
    /// Dispatches the per-tick update for the current action state after advancing the state timer.
    /// Interaction has no per-tick work here; the demolition tick ends it.
    /// </summary>
    void _OnActionUpdate()
    {
        if (IsDead()) return;
        _actionStateTime += Time.deltaTime;

        // 액션상태의 업데이트
        if (eActionState == EActionState.Idle)
        {
            _OnActionUpdateIdle();
        }
        else if (eActionState == EActionState.Fire)
        {
            _OnActionUpdateFire();
        }
        else if (eActionState == EActionState.Reload)
        {
            _OnActionUpdateReload();
        }
        else if (eActionState == EActionState.ChangeWeapon)
        {
            _OnActionUpdateChangeWeapon();
        }
        else if (eActionState == EActionState.Interaction)
        {
        }
    }

    /// <summary>
    /// Sets the animator flag, camera set and sound for the moving state being entered. Reaching
    /// CoverMove for the first time unlocks the actor, and a forced move ends there. A move to a
    /// waypoint picks a jump run when CheckJumpMove allows it.
    /// </summary>
    public override void OnEnterMovingState(EMovingState eState, NetStateParam param)
    {
        string strAnimFlag = string.Empty;
        string soundKey = string.Empty;

        switch (eState)
        {
            case EMovingState.Idle:
            {
                strAnimFlag = "Stand";
                if (naviAgent != null)
                    naviAgent.updateRotation = false;
            }
                break;
            case EMovingState.CoverMove:
            {
                if (IsDead()) return;
                soundKey = "MoveArrive";
                strAnimFlag = "Cover";

                var coverPoint = waypointTo as CoverPoint;
                if (coverPoint != null)
                {
                    rViewRotationLimit.CopyFrom(coverPoint.cameraConstraint);
                }

                if (naviAgent != null)
                    naviAgent.updateRotation = false;

                // The first cover arrival after spawn or SpawnPlayerStartAndMove is the only place
                // input, axis input and damage are turned back on. A mercenary hands over to its
                // own control here.
                if (bStartFirstMove)
                {
                    bLockInput = false;
                    bStartFirstMove = false;
                    bGodMode = false;
                    bLockAxisInput = false;
                    if (Controller as MercenaryAIController != null)
                    {
                        var merAIcontroller = Controller as MercenaryAIController;
                        merAIcontroller.StartSelfControl();
                    }
                }

                if (bMoveByForce)
                {
                    bMoveByForce = false;
                    bLockInput = false;
                }
            }
                break;

            case EMovingState.MoveWayPoint:
            {
                soundKey = "MoveStart";
                bArriveNetPlayer = false;

                // The target waypoint comes in the state parameter. A jump run disables IK until
                // the JumpMoveEnd animation event turns it back on.
                if (CheckJumpMove((WayPoint)param.actorVar1))
                {
                    SetIKEnable(false);
                    strAnimFlag = "JumpRun";
                }
                else
                {
                    strAnimFlag = "Run";
                }

                if (naviAgent != null)
                {
                    naviAgent.speed = fMoveSpeed_s;
                    naviAgent.updateRotation = false;
                }
            }
                break;
            case EMovingState.MoveToLocation:
            {
                soundKey = "MoveStart";
                strAnimFlag = "Run";
                if (naviAgent != null)
                {
                    naviAgent.speed = fMoveSpeed_s;
                    naviAgent.updateRotation = false;
                }
            }
                break;
            case EMovingState.Dead:
            {
                soundKey = "Dead";
                strAnimFlag = "Dead";
                UpperAnimBlend(false);
            }
                break;
        }

        // Runs for every state. A state with no case here passes an empty camera set name and
        // leaves every animator flag unchanged.
        ChangeCameraSet(strAnimFlag, 0.1f, GameInput);

        if (Animator != null && strAnimFlag != string.Empty)
        {
            // In multiplayer a state change also drops any shot flags, so a remote actor's fire
            // pose does not carry into the move.
            if (Util.IsMultiPlay())
            {
                Animator.SetBool("ShotSniper", false);
                Animator.SetBool("Shot", false);
                Animator.SetBool("Fire", false);
            }

            Animator.SetBool("AfterDamage", false);
            Animator.SetBool(strAnimFlag, true);
        }

        if (soundKey != string.Empty) PlaySoundSF(soundKey);
    }

    /// <summary>
    /// Clears the animator flag of the moving state being left. The agent rotation is kept off for
    /// the standing and cover states.
    /// </summary>
    public override void OnExitMoveState(EMovingState eState)
    {
        string strAnimFlag = string.Empty;
        string soundKey = string.Empty;

        switch (eState)
        {
            case EMovingState.Idle:
            {
                strAnimFlag = "Stand";

                if (naviAgent != null)
                    naviAgent.updateRotation = false;
            }
                break;
            case EMovingState.Dead:
            {
                strAnimFlag = "Dead";

                if (naviAgent != null)
                    naviAgent.updateRotation = false;
            }
                break;
            case EMovingState.CoverMove:
            {
                strAnimFlag = "Cover";

                if (naviAgent != null)
                    naviAgent.updateRotation = false;
            }
                break;

            case EMovingState.MoveWayPoint:
            {
                strAnimFlag = "Run";
            }
                break;
            case EMovingState.MoveToLocation:
            {
                strAnimFlag = "Run";
            }
                break;
        }

        if (Animator != null && strAnimFlag != string.Empty)
        {
            Animator.SetBool(strAnimFlag, false);
        }

        if (soundKey != string.Empty)
        {
            if (IsMyPlayerActor())
                Play2DSoundSF(soundKey);
            else
                PlaySoundSF(soundKey);
        }
    }

    /// <summary>
    /// Relinks the virtual waypoint before a move and makes it the current waypoint. In indicator
    /// mode it copies the target's links, or builds them from the passed waypoints after a stop by
    /// fire. Otherwise it links the target and the previous point by move direction. It faces the
    /// move direction and records the start point.
    /// </summary>
    void SetVirtualWayPoint()
    {
        if (virtualWayPoint == null)
            return;

        // A second call while already on the virtual waypoint changes nothing unless indicator
        // mode needs the links refreshed.
        if (waypointCurrent == virtualWayPoint && !bDrawIndigatorMode)
            return;

        if (bDrawIndigatorMode)
        {
            if (bNaviMoveStopByFire) SetVirtualWayPointWhenMoveStopFire();
            else
            {
                virtualWayPoint.LinkForward[0] = waypointTo.LinkForward[0];
                virtualWayPoint.LinkLeft = waypointTo.LinkLeft;
                virtualWayPoint.LinkRight = waypointTo.LinkRight;
                virtualWayPoint.LinkBackWard = waypointTo.LinkBackWard;
                virtualWayPoint.transform.forward = waypointTo.forward;
            }
        }
        else
        {
            // Only the pair matching the move direction is linked. For example, a move with index
            // 1 links left to the target and right back to the start, so the reverse input returns
            // the actor.
            virtualWayPoint.LinkForward[0] = null;
            virtualWayPoint.LinkLeft = null;
            virtualWayPoint.LinkRight = null;
            virtualWayPoint.LinkBackWard = null;

            switch (iMoveCoverDirection)
            {
                // 앞
                case 0:
                {
                    virtualWayPoint.LinkForward[0] = waypointTo;
                    virtualWayPoint.LinkBackWard = waypointCurrent;
                }
                    break;
                case 1:
                {
                    virtualWayPoint.LinkLeft = waypointTo;
                    virtualWayPoint.LinkRight = waypointCurrent;
                }
                    break;
                case 2:
                {
                    virtualWayPoint.LinkRight = waypointTo;
                    virtualWayPoint.LinkLeft = waypointCurrent;
                }
                    break;
                // 뒤
                case 3:
                {
                    virtualWayPoint.LinkForward[0] = waypointCurrent;
                    virtualWayPoint.LinkBackWard = waypointTo;
                }
                    break;
            }
        }

        // y is zeroed after normalising, so with a height difference the forward is a little
        // shorter than 1. Facing along it still works.
        if (waypointTo != null && waypointCurrent != null)
        {
            virtualWaypPointForward = (waypointTo.position - waypointCurrent.position).normalized;
            virtualWaypPointForward.y = 0f;
            virtualWayPoint.transform.forward = virtualWaypPointForward;
        }

        // When leaving from the virtual waypoint itself, its backward link stands for the real
        // point the actor came from.
        if (waypointCurrent != virtualWayPoint)
        {
            originMoveStartWayPoint = waypointCurrent;
        }
        else
        {
            originMoveStartWayPoint = virtualWayPoint.LinkBackWard;
        }

        if (originMoveStartWayPoint != null)
        {
            wayPointListOnMove.Add(originMoveStartWayPoint);
        }

        // Must follow the link setup, because SetCoverType reads the cover style and direction of
        // waypointCurrent, which the virtual waypoint sets as standing, centre.
        waypointCurrent = virtualWayPoint;
        SetCoverType();

        if (IsMyPlayerActor())
        {
            baseWaypoint = EWayPointLinkDir.None;

            if (bNaviMoveStopByFire) //stop
            {
                waypointCurrent.SetColorIndigatorToLink(baseWaypoint);
                waypointCurrent.CallDrawIndigatorOnOffToLink(true, pvp_CheckTeamID_UseWaypoint);
            }
            else if (!bStartFirstMove)
            {
                waypointTo.SetColorIndigatorToLink(baseWaypoint);
                waypointTo.CallDrawIndigatorOnOffToLink(true, pvp_CheckTeamID_UseWaypoint);
            }
        }
    }

    /// <summary>
    /// Links the virtual waypoint after a move was stopped by fire. Forward becomes the move
    /// target. Backward becomes the nearest passed waypoint that lies more than 120 degrees from
    /// the target direction. Left and right come from neighbour links, and then the passed list is
    /// cleared.
    /// </summary>
    void SetVirtualWayPointWhenMoveStopFire()
    {
        virtualWayPoint.LinkLeft = null;
        virtualWayPoint.LinkRight = null;
        virtualWayPoint.LinkBackWard = null;
        // When the only passed waypoint is the current target, the actor was heading back where it
        // came from. The links saved at the previous stop are reused instead of searching again.
        if (wayPointListOnMove.Count == 1 && waypointTo == wayPointListOnMove[0])
        {
            virtualWayPoint.LinkForward[0] = backupFoward;
            virtualWayPoint.LinkBackWard = backupBackward;
            SetVirtualWaypointLeftRight(backupFoward, backupBackward);
            wayPointListOnMove.Clear();
            return;
        }

        virtualWayPoint.LinkForward[0] = waypointTo;
        Vector3 vWaypointTo = (waypointTo.position - position).normalized;
        Vector3 vWaypoint = Vector3.zero;

        // A candidate replaces the backward link only if its angle beats the widest so far and its
        // distance beats the nearest so far. For example, with A at 150 degrees and 4 units
        // checked first, C at 130 degrees and 2 units is rejected.
        float maxAngle = 0.0f;
        float minDist = Mathf.Infinity;
        for (int i = 0; i < wayPointListOnMove.Count; i++)
        {
            vWaypoint = (wayPointListOnMove[i].position - position).normalized;
            float angleBetweenWP = Vector3.Angle(vWaypointTo, vWaypoint);

            float distance = Vector3.Distance(wayPointListOnMove[i].position, position);
            if (angleBetweenWP > maxAngle && distance < minDist)
            {
                if (angleBetweenWP > 120.0f)
                {
                    maxAngle = angleBetweenWP;
                    minDist = distance;

                    virtualWayPoint.LinkBackWard = wayPointListOnMove[i];
                }
            }
        }

        backupFoward = virtualWayPoint.LinkForward[0];
        backupBackward = virtualWayPoint.LinkBackWard;
        SetVirtualWaypointLeftRight(backupFoward, backupBackward);

        waypointTo.naviArrow.PlayOnOff(true,false);
        if (virtualWayPoint.LinkBackWard != null)
        {
            virtualWayPoint.LinkBackWard.naviArrow.PlayOnOff(true,false);
        }

        wayPointListOnMove.Clear();
    }

    /// <summary>
    /// Picks whichever of the forward and backward waypoints is nearer and checks its four links as
    /// left and right candidates, measured against the horizontal direction to the forward point.
    /// If both distances are equal, the forward waypoint is used.
    /// </summary>
    void SetVirtualWaypointLeftRight(WayPoint forwardWP, WayPoint backwardWP)
    {
        float distanceFromFoward = Vector3.Distance(position, forwardWP.position);
        WayPoint compareWP = forwardWP;

        if (backwardWP != null)
        {
            float distanceFromBackward = Vector3.Distance(position, backwardWP.position);
            if (distanceFromFoward > distanceFromBackward)
            {
                compareWP = backwardWP;
            }
        }

        vertualWPlinkLeft = null;
        vertualWPlinkRight = null;

        Vector3 forVec = (forwardWP.position - position).normalized;
        forVec.y = 0.0f;

        tempRightAngle = 0.0f;
        tempLeftAngle = 0.0f;

        SubSetVirtualWaypointLeftRight(compareWP.LinkForward[0], forVec);
        SubSetVirtualWaypointLeftRight(compareWP.LinkBackWard, forVec);
        SubSetVirtualWaypointLeftRight(compareWP.LinkLeft, forVec);
        SubSetVirtualWaypointLeftRight(compareWP.LinkRight, forVec);

        virtualWayPoint.LinkLeft = vertualWPlinkLeft;
        virtualWayPoint.LinkRight = vertualWPlinkRight;
    }

    /// <summary>
    /// Takes a neighbour as a side link only if it lies between 30 and 120 degrees off the forward
    /// direction. The cross product's y sign tells the side: with forward along z, a point on +x
    /// gives y &gt; 0 and counts as right. The widest angle on each side wins.
    /// </summary>
    void SubSetVirtualWaypointLeftRight(WayPoint wp, Vector3 forVec)
    {
        if (wp == null)
            return;

        if (wp == virtualWayPoint.LinkForward[0] || wp == virtualWayPoint.LinkBackWard)
            return;

        Vector3 direction = Vector3.zero;
        Vector3 vWaypoint = wp.position - position;
        vWaypoint.y = 0.0f;
        direction = Vector3.Cross(forVec, vWaypoint);

        float angleBetweenWP = Vector3.Angle(forVec, vWaypoint);
        if (angleBetweenWP > 120.0f || angleBetweenWP < 30.0f)
            return;

        if (direction.y > 0.0f)
        {
            if (angleBetweenWP > tempRightAngle)
            {
                tempRightAngle = angleBetweenWP;
                vertualWPlinkRight = wp;
            }
        }
        else
        {
            if (angleBetweenWP > tempLeftAngle)
            {
                tempLeftAngle = angleBetweenWP;
                vertualWPlinkLeft = wp;
            }
        }
    }

    /// <summary>
    /// Allows a jump run only after the first arrival, from a waypoint that permits jumping, when
    /// not facing inversely, not moving back and not standing off-waypoint. The target must lie
    /// within 30 degrees of the actor's forward. On success it sets the slide target 1.5 units
    /// ahead.
    /// </summary>
    bool CheckJumpMove(WayPoint wPoint)
    {
        bJumpRun = false;
        if (wPoint == null || !bFirstMoveArrived || bNotWayPoint)
            return false;

        if (waypointCurrent != null)
        {
            if (!waypointCurrent.JumpEnable || bInverseWP)
                return false;
        }

        if (iMoveCoverDirection == 3)
            return false;

        Vector3 vWaypoint = wPoint.position - position;

        float angleBetweenWP = Vector3.Angle(forward, vWaypoint);

        if (angleBetweenWP < 30.0f)
        {
            bJumpRun = true;
            slideStandMoveTargrt = position + (forward * 1.5f);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each frame it moves 10% of the remaining gap toward the slide target and snaps once within
    /// 0.1 units. From 1.5 units that takes 26 frames, since 1.5 × 0.9^26 ≈ 0.097. It also stops if
    /// the actor dies.
    /// </summary>
    IEnumerator JumpMovingPosition()
    {
        while (true)
        {
            transform.position = Vector3.Lerp(transform.position, slideStandMoveTargrt, 0.1f);
            if (Vector3.Distance(position, slideStandMoveTargrt) < 0.1f)
            {
                transform.position = slideStandMoveTargrt;
                yield break;
            }

            if (IsDead())
            {
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Restarts the move coroutine by name. During a jump run the JumpMoveEnd animation event
    /// starts it instead, after the slide.
    /// </summary>
    public override void MovingWayPointExcute()
    {
        StopCoroutine("MovingWayPoint");
        if (!bJumpRun) StartCoroutine("MovingWayPoint");
    }

    /// <summary>
    /// Runs one waypoint move. It leaves the current point, relinks the virtual waypoint and turns
    /// toward the target. It then sets the agent destination and scales rotation speed to the path
    /// length, and polls each frame until the agent arrives or the moving state changes.
    /// </summary>
    IEnumerator MovingWayPoint()
    {
        if (naviAgent != null)
        {
            naviAgent.enabled = true;
            naviAgent.Resume();
        }

        if (waypointCurrent != null)
            waypointCurrent.OnLeaveActor(this);

        if (IsMyPlayerActor())
        {
            ActorEventListener.OnActorEvent(new ActorEvent { eEventID = EActorEvent.IndigatorClear });
            baseWaypoint = EWayPointLinkDir.None;
            if (waypointCurrent != null)
            {
                waypointCurrent.CallDrawIndigatorOnOffToLink(false, pvp_CheckTeamID_UseWaypoint);
            }
        }

        SetVirtualWayPoint();

        bool bMoveingRotateImmediate = false;
        // Moves to a MultyCoverPoint turn at once; other targets turn at the scaled speed below.
        if (waypointTo is MultyCoverPoint)
        {
            bMoveingRotateImmediate = true;
        }

        RotateByCoverPoint(waypointCurrent, waypointTo, bMoveingRotateImmediate);

        if (naviAgent != null)
        {
            naviAgent.SetDestination(waypointTo.position); //navigate

            NavMeshPath path = new NavMeshPath();
            float compareDistance = 0;
            if (naviAgent.CalculatePath(waypointTo.position, path))
            {
                // Path length is the sum of corner-to-corner segments. Corners at 0, 3 and 7 along
                // a straight line give 3 + 4 = 7 units.
                for (int i = 0; i < path.corners.Length - 1; i++)
                {
                    compareDistance += (path.corners[i + 1] - path.corners[i]).magnitude;
                }
            }

            // Turn speed is chosen so the turn ends as the move does. A 10-unit path at speed 5
            // takes 2 seconds, so a 90-degree turn gets 45 degrees per second. The tiny constant
            // avoids dividing by a zero agent speed.
            float minRot = compareDistance / (naviAgent.speed + 0.000001f);

            var maxRot = Vector3.Angle(waypointTo.forward, forward);
            fRotationSpeed = maxRot / minRot;
            bArriveNetPlayer = false;
        }

        InverseWayPointRoutine(GetViewDirection());

        if (!bAIControlled) MoveGUICheck();

        while (eMovingState == EMovingState.MoveWayPoint)
        {
            if (naviAgent != null)
            {
                vVelocity = naviAgent.velocity;
                // On arrival it enters the idle moving state the target decides and adopts the
                // target as the current waypoint. It refreshes indicators and buttons, restores
                // rotation speed and faces the view or the waypoint forward. Clearing the passed
                // list means the next stop by fire only sees later waypoints.
                if (IsNavAgentReach(naviAgent))
                {
                    ChangeMoving(DecideIdleMoving(waypointTo));
                    Animator.SetBool("Run", false);
                    bArriveNetPlayer = true;
                    waypointCurrent = waypointTo;
                    waypointTo.OnEnterActor(this);

                    if (IsMyPlayerActor())
                    {
                        bIndigatorCheck = true;
                        baseWaypoint = EWayPointLinkDir.None;
                        GetWaypointInformationByViewDir(GetViewDirection());
                    }

                    if (!bAIControlled) MoveGUICheck();

                    SetCoverType();
                    bFirstMoveArrived = true;

                    // The agent is switched off while idle unless characters must avoid each
                    // other. WarpToWaypoint and the jump events enable it again when needed.
                    if (!bConflictBetweenCharacter)
                    {
                        naviAgent.enabled = false;
                    }

                    bNotWayPoint = false;
                    fRotationSpeed = backupRotationSpeed;
                    StopRotate();
                    if (bMoveingRotateImmediate && bIndigatorCheck)
                        RotateTo(GetViewDirection(), Vector3.up, true);
                    else
                        RotateTo(waypointCurrent.forward, Vector3.up, true);

                    wayPointListOnMove.Clear();
                    yield break;
                }
            }
            else
            {
                // Without an agent there is no pathing; the loop just waits for the actor to be
                // placed within 0.1 units of the target.
                if ((gameObject.transform.position - waypointTo.position).magnitude < 0.1f)
                {
                    ChangeMoving(EMovingState.CoverMove);
                    yield break;
                }
            }

            yield return null;
        }

        // Reached when the loop ends without arrival, for example after a stop by fire changes the
        // moving state. Non-master copies then count the actor as arrived.
        if (!IsMaster()) bArriveNetPlayer = true;
    }

    /// <summary>
    /// The local player always turns to its view direction. Other actors face the arrival point's
    /// forward, reversed when facing inversely. With no start point the plain arrival forward is
    /// used, and with neither point nothing turns.
    /// </summary>
    void RotateByCoverPoint(WayPoint startWp, WayPoint arriveWp, bool bImmediate)
    {
        if (IsMyPlayerActor())
        {
            RotateTo(GetViewDirection(), Vector3.up, bImmediate);
            return;
        }

        Vector3 vForward = Vector3.zero;
        if (startWp == null)
        {
            if (arriveWp != null)
            {
                vForward = arriveWp.forward;
            }
            else
            {
                return;
            }
        }
        else if (bInverseWP)
        {
            vForward = arriveWp.forward * -1.0f;
        }
        else
        {
            vForward = arriveWp.forward;
        }

        RotateTo(vForward, Vector3.up, bImmediate);
    }

    /// <summary>
    /// True while the upper weight is still moving toward its target, as UpdateUpperWeight steps it
    /// each tick.
    /// </summary>
    public override bool IsUpperAnimBlendTransition()
    {
        return !(fTargetUpperWeight == fCurrentUpperWeight);
    }

    /// <summary>
    /// Sets the upper layer target weight to 1 or 0. If the change is immediate, the animator gets
    /// it now; otherwise UpdateUpperWeight ramps it. Nothing happens if the upper layer was not
    /// found.
    /// </summary>
    public override void UpperAnimBlend(bool bOn, bool bApplyImmediate = true)
    {
        if (iUpperAnimLayerIndex == -1) return;

        fTargetUpperWeight = bOn ? 1.0f : 0.0f;

        if (bApplyImmediate)
        {
            fCurrentUpperWeight = fTargetUpperWeight;
            Animator.SetLayerWeight(iUpperAnimLayerIndex, fTargetUpperWeight);
        }
    }

    /// <summary>
    /// Moves the current weight toward the target by speed × delta and clamps so it never
    /// overshoots. At 10 per second and 0.02 s per tick, a blend from 0 reaches 1 in 5 ticks.
    /// </summary>
    void UpdateUpperWeight(float timeDelta)
    {
        if (iUpperAnimLayerIndex == -1) return;

        if (fTargetUpperWeight != fCurrentUpperWeight)
        {
            if (fTargetUpperWeight > fCurrentUpperWeight)
            {
                fCurrentUpperWeight += fUpperWegithTransitionSpeed * timeDelta;
                fCurrentUpperWeight = Mathf.Min(fCurrentUpperWeight, fTargetUpperWeight);
                Animator.SetLayerWeight(iUpperAnimLayerIndex, fCurrentUpperWeight);
            }
            else
            {
                fCurrentUpperWeight -= fUpperWegithTransitionSpeed * timeDelta;
                fCurrentUpperWeight = Mathf.Max(fCurrentUpperWeight, fTargetUpperWeight);
                Animator.SetLayerWeight(iUpperAnimLayerIndex, fCurrentUpperWeight);
            }
        }
    }

    /// <summary>
    /// Drops all input while dead, before the first arrival or with no value. Move picks a linked
    /// waypoint in the pressed direction and starts the move if allowed. CoverToggle cancels a
    /// burst. Commands carrying an FSM string go to the action machine, and the rest go to
    /// SubOnInput.
    /// </summary>
    public override void OnInput(EInputCommand eCommand, InputValue commandValue)
    {
        if (IsDead()) return;
        if (commandValue == null) return;
        if (!bFirstMoveArrived) return;
        switch (eCommand)
        {
            case EInputCommand.Move:
            {
                // 스킬을 사용중에는 움직이지 못하게 막는다.
                if (skillManager != null && skillManager.IsInSkillState) return;
                var notMoveInput = bLockInput || bTutorialNotMove || bCutsceneInputDisable;
                if (notMoveInput) return;
                if (!_IsAllowActionOnMove(eActionState)) return;
                if (waypointCurrent == null) return;
                // During a move, new move input is refused near the destination, or for the whole
                // move when key input in moving is disabled.
                if (eMovingState == EMovingState.MoveWayPoint) // 웨이포인트를 이동하는중인가.
                {
                    if (CheckDistanceDisableInMoving()) return;
                }
                WayPoint target = null;

                if (bDrawIndigatorMode)
                    target = waypointCurrent.GetWayPointIndigatorMode(commandValue.iValue, baseWaypoint, pvp_CheckTeamID_UseWaypoint);
                else
                    target = waypointCurrent.GetWayPoint(commandValue.iValue, GetViewDirection(), bInverseWP, true);

                if (target != null)
                {
                    // Saved before MoveTo because SetVirtualWayPoint and CheckJumpMove read it at
                    // move start. A target rejected as too far still updates it.
                    iMoveCoverDirection = commandValue.iValue;
                    // Targets 30 units or more away are refused. For example, a link 31 units off
                    // does not move the actor.
                    if (CheckEnableInAdvanceMove(target))
                    {
                        MoveTo(target);

                        SetShowTargetWaypoint(true);
                        SetTargetWaypoint(target.position);
                    }
                }

                break;
            }

            case EInputCommand.CoverToggle:
            {
                if (bBurstReady) bBurstReady = false;
                break;
            }

            default:
            {
                if (commandValue.strFsmCommand != string.Empty)
                {
                    // While a skill runs, FSM commands are swallowed, except that Check_Fire is
                    // forwarded to the skill as its input command.
                    if (skillManager != null && skillManager.IsInSkillState)
                    {
                        if (commandValue.strFsmCommand == "Check_Fire" && skillManager.currentSkill != null)
                        {
                            skillManager.currentSkill.inputCommand = eCommand;
                        }

                        return;
                    }

                    if (bLockInput || bCutsceneInputDisable || bMoveByForce)
                    {
                        return;
                    }

                    if (bDisableFireInput && commandValue.strFsmCommand == "Check_Fire")
                    {
                        return;
                    }

                    EventActionProcess(eActionState, commandValue.strFsmCommand);
                }

                else SubOnInput(eCommand, commandValue);

                break;
            }
        }
    }


    /// <summary>
    /// Handles commands without an FSM string. These are camera rotation, which also re-checks
    /// facing inversion; a one-shot 180-degree turn; skill use; and holding to interact with a
    /// demolition bomb.
    /// </summary>
    void SubOnInput(EInputCommand eCommand, InputValue commandValue)
    {
        switch (eCommand)
        {
            // 카메라의 각도 움직임.
            case EInputCommand.AxisRotation:
            {
                if (!bLockAxisInput)
                {
                    RotateAxis(commandValue.vAxis.y, commandValue.vAxis.x);
                    InverseWayPointRoutine(GetViewDirection());
                }
            }
                break;

            case EInputCommand.FastBackRotation:
            {
                if (!bFastBackRotation)
                {
                    StartCoroutine(FastBackRotation());
                }
            }
                break;


            case EInputCommand.SkillUse:
            {
                if (skillManager == null) return;
                if (skillManager.IsSkillUsable(commandValue.iValue) == false) return;
                if (skillManager.IsInSkillState) return;
                // Because && binds tighter than ||, this means: locked input blocks skills unless
                // the tutorial skill check is active, and a forced move always blocks them.
                if (bLockInput && !bTutorialUseSkillCheckButton || bMoveByForce) return;
                if (bCutsceneInputDisable) return;
                if (eActionState == EActionState.Fire) return;

                if (eActionState != EActionState.ChangeWeapon)
                {
                    if (hasSkills) //있다면
                    {
                        int iSkill = commandValue.iValue;
                        if (bTutorialUseSkillCheckButton && iSkill != tutorialSkillArrayIndex)
                        {
                            return;
                        }

                        // For the local player a throw skill needs bThrowEnable, which is consumed
                        // here and restored by the CoverFlagReset animation event, allowing one
                        // throw per cover cycle.
                        if (GamePlayerStatus == ePlayerStatus.Mine)
                        {
                            dfSkillInfo factoryItem = skillManager.GetSkillByIndex(iSkill);
                            if (factoryItem != null)
                            {
                                if (factoryItem is dfSkillThrow)
                                {
                                    if (!bThrowEnable) return;
                                    bThrowEnable = false;
                                }
                                
                                factoryItem.bPlayerSkill = true;
                            }
                        }

                        // Any skill other than a buff stops a move in progress the same way firing
                        // does.
                        if (IsMoving())
                        {
                            dfSkillInfo factoryItem = skillManager.GetSkillByIndex(iSkill);
                            if (!(factoryItem is dfSkillBuff))
                            {
                                _MoveStopByFire();
                            }
                        }

                        //설정된 스킬이다.
                        if (skillManager.CheckAndStartSkill(iSkill, false))
                        {
                            // A started skill cancels a running reload without refilling, and then
                            // returns the action state to Idle.
                            if (bReloadOccur)
                            {
                                bReloadOccur = false;
                                Animator.SetBool("Reload", false);
                                UpperAnimBlend(true, true);
                                SetIKEnable(false);
                                EventActionProcess(eActionState, "ToState_Idle");
                            }

                            if (IsMyPlayerActor())
                            {
                                if (waypointCurrent != null)
                                {
                                    waypointCurrent.CallDrawIndigatorOnOffToLink(false, pvp_CheckTeamID_UseWaypoint);
                                }
                                bIndigatorCheck = false;

                                if (iSkill == (int)ESkill.FlameThrower && gunSkillManager != null)
                                {
                                    gunSkillManager.InitGunSkillGage();
                                }
                            }

                            if (bTutorialUseSkillCheckButton)
                            {
                                CutSceneControl.instance.TutorialSkillButtonCheckExit();
                                bTutorialUseSkillCheckButton = false;
                            }

                            // If the skill's start stopped a move, the virtual waypoint is
                            // relinked now, as ExitFireState would do after firing.
                            if (bNaviMoveStopByFire)
                            {
                                SetVirtualWayPoint();
                                bNaviMoveStopByFire = false;
                            }
                        }
                    }
                }

                break;
            }

            case EInputCommand.Interaction:
            {
                if (IsDead())
                {
                    break;
                }

                if (Util.IsDemolitionModePlay())
                {
                    var bomb = InteractionObject as DemolitionBomb;
                    if (bomb!=null && bomb.IsEnableInteraction())
                    {
                        // The first frame of a hold, with the timer at 0, enters the Interaction
                        // state. Each held frame then adds its time.
                        if (InteractionObject == null || interactionTime <= 0)
                        {
                            EventActionProcess(eActionState, "Check_Interaction");
                        }

                        interactionTime += Time.deltaTime;
                        // After 4 seconds of holding, about 240 frames at 60 fps, the state
                        // returns to Idle and the interaction request is sent with the bomb id.
                        // The demolition tick resets the timer whenever the hold breaks.
                        if (interactionTime >= 4f)
                        {
                            interactionTime = 0f;
                            EventActionProcess(eActionState, "ToState_Idle");
                            NetUtil.OnSendP2P_DEMMODE_BOMB_INTERACTION_REQ(InteractionObject.Id);
                        }
                    }
                }
                break;
            }

        }
    }

    /// <summary>
    /// In indicator mode, with indicator checks on, it asks the waypoint whether the view points
    /// against its forward. It turns the actor if that answer changed, and sets the hand side and
    /// indicator direction for the new view.
    /// </summary>
    public void InverseWayPointRoutine(Vector3 viewDir)
    {
        if (!bDrawIndigatorMode || !bIndigatorCheck)
            return;

        if (waypointCurrent == null)
            return;

        bool bRs = false;
        Vector3 forwardDir = waypointCurrent.forward;
        if (bNotWayPoint)
        {
            forwardDir = virtualWaypPointForward;
        }

        bRs = waypointCurrent.CheckInverse(viewDir, forwardDir);
        CheckInverseResult(bRs, forwardDir);
        SetCoverTypeByInverse(bRs);
        GetWaypointInformationByViewDir(viewDir);
    }

    /// <summary>
    /// Acts only when the inversion result differs from the stored flag. It toggles the flag, turns
    /// toward the forward or reversed forward at the inverse speed, and reports the new result to
    /// peers.
    /// </summary>
    void CheckInverseResult(bool inverse, Vector3 forwardDir)
    {
        bool bInverseEnable = false;
        if (inverse == true)
        {
            if (bInverseWP == false)
            {
                bInverseEnable = true;
            }
        }
        else
        {
            if (bInverseWP == true)
            {
                bInverseEnable = true;
            }
        }

        if (bInverseEnable)
        {
            bInverseWP = !bInverseWP;
            if (bInverseWP)
            {
                forwardDir *= -1f;
            }

            fRotationSpeed = inverseRotationSpeed;
            RotateTo(forwardDir, Vector3.up, false);
            OnSendP2P_InverseDir(inverse);
        }
    }

    /// <summary>
    /// Applies a peer's inversion report with the same toggle rule as CheckInverseResult but sends
    /// nothing. It ignores reports while moving between waypoints, and still updates the hand side
    /// even when the flag did not change.
    /// </summary>
    public void SetInverseByPacket(bool bInverse) //player
    {
        if (eMovingState == EMovingState.MoveWayPoint)
            return;

        Vector3 forwardDir = waypointCurrent.forward;
        if (bNotWayPoint)
        {
            forwardDir = virtualWaypPointForward;
        }

        bool bInverseEnable = false;
        if (bInverse == true)
        {
            if (bInverseWP == false)
            {
                bInverseEnable = true;
            }
        }
        else
        {
            if (bInverseWP == true)
            {
                bInverseEnable = true;
            }
        }

        if (bInverseEnable)
        {
            bInverseWP = !bInverseWP;
            if (bInverseWP)
            {
                forwardDir *= -1f;
            }

            fRotationSpeed = inverseRotationSpeed;
            RotateTo(forwardDir, Vector3.up, false);
        }

        SetCoverTypeByInverse(bInverse);
    }

    /// <summary>
    /// Move input is accepted in Idle, Reload, ChangeWeapon and Interaction; Fire and any other
    /// state block it.
    /// </summary>
    bool _IsAllowActionOnMove(EActionState state)
    {
        if (state == EActionState.Idle ||
            state == EActionState.Reload ||
            state == EActionState.ChangeWeapon ||
            state == EActionState.Interaction)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fire needs the first arrival and a weapon that can fire. If the actor is running, it is
    /// stopped in place first, unless it is within the no-input distance of its destination, in
    /// which case the move continues and firing is still allowed.
    /// </summary>
    bool _CheckFire()
    {
        if (!bFirstMoveArrived) return false;
        if (currentWeapon == null || !currentWeapon.CanFire()) return false;

        AnimatorStateInfo stateInfo = Animator.GetCurrentAnimatorStateInfo(0);
        if (eMovingState == EMovingState.MoveWayPoint || stateInfo.nameHash == iRunStateHash)
        {
            if (CheckDistanceDisableInMoving()) return true;
            _MoveStopByFire();
        }
        return true;
    }

    /// <summary>
    /// Stops a running move where the actor stands. It halts the agent, leaves the moving state,
    /// raises the upper body and marks the actor as off-waypoint with the default view limit.
    /// ExitFireState later relinks the virtual waypoint from this spot.
    /// </summary>
    void _MoveStopByFire()
    {
        AnimatorStateInfo stateInfo = Animator.GetCurrentAnimatorStateInfo(0);
        if (eMovingState == EMovingState.MoveWayPoint || stateInfo.nameHash == iRunStateHash)
        {
            bNaviMoveStopByFire = true;
            if (naviAgent != null && naviAgent.enabled)
            {
                naviAgent.Stop();
            }

            ChangeMoving(EMovingState.None);

            UpperAnimBlend(true);
            Animator.SetBool("Run", false);

            bNotWayPoint = true;
            rViewRotationLimit.CopyFrom(defaultViewLimit);

            if (IsMyPlayerActor() && waypointTo != null)
            {
                waypointTo.CallDrawIndigatorOnOffToLink(false, pvp_CheckTeamID_UseWaypoint);
                DrawWaypointArrowMoveStopFire(false);
            }
        }
    }
    
    /// <summary>
    /// Turns the navigation arrows of the target's linked waypoints on or off. It checks only that
    /// the forward array exists and is not empty.
    /// </summary>
    void DrawWaypointArrowMoveStopFire(bool flag)
    {
        if (waypointTo.LinkForward == null) return;
        if (waypointTo.LinkForward.Length == 0) return;

        if (waypointTo.LinkForward[0] != null)
        {
            waypointTo.LinkForward[0].naviArrow.PlayOnOff(flag, false);
        }

        if (waypointTo.LinkLeft != null)
        {
            waypointTo.LinkLeft.naviArrow.PlayOnOff(flag, false);
        }

        if (waypointTo.LinkRight != null)
        {
            waypointTo.LinkRight.naviArrow.PlayOnOff(flag, false);
        }

        if (waypointTo.LinkBackWard != null)
        {
            waypointTo.LinkBackWard.naviArrow.PlayOnOff(flag, false);
        }
    }

    /// <summary>
    /// Returns true to block input during a move, always when disabled by an event, otherwise
    /// within slidingDistance + 0.5 of the agent destination. With 1.5, a point 1.8 units away
    /// blocks and 2.5 does not. It reads naviAgent, so it needs an agent.
    /// </summary>
    bool CheckDistanceDisableInMoving()
    {
        if (bDisableKeyInputInMoving) return true;
        float destDistance = Vector3.Distance(naviAgent.destination, position);

        if (destDistance >= 0 && destDistance < slidingDistance + 0.5f)
        {
            // 미끌거리는 부분은 입력을 처리하지 않는다.
            return true;
        }

        return false;
    }


    bool _CheckReload()
    {
        if (currentWeapon == null)
        {
            return false;
        }

        if (!currentWeapon.CanReload())
            return false;
        return true;
    }

    public bool _CheckChangeWeapon()
    {
        if (!bChangeWeaponEnable) return false;
        return CanChangeWeapon();
    }

    bool _CheckInteraction()
    {
        if (Util.IsDemolitionModePlay() == false) return false;
        if (InteractionObject == null) return false;

        return true;
    }

    /// <summary>
    /// Applies a peer's action state directly, without the command checks, and stops the actor's
    /// move when the state is Fire.
    /// </summary>
    public void ProcessActionEventByNet(EActionState state)
    {
        _ExitActionState(eActionState);
        _EnterActionState(state);
        if (state == EActionState.Fire)
        {
            _MoveStopByFire();
        }
    }

    /// <summary>
    /// Opponents' copies ignore commands; their states arrive through ProcessActionEventByNet. When
    /// the command yields a new state, the old state is exited before the new one is entered, and
    /// only the local actor's change is sent in network play.
    /// </summary>
    void EventActionProcess(EActionState state, string command)
    {
        if (GamePlayerStatus == ePlayerStatus.Opponent) return;

        EActionState changedState = _GetChangedActionState(state, command); // 상태설정 전환.
        if (changedState != EActionState.None) // 새로이 바뀔 상태의 값이 none이 아니라면...
        {
            _ExitActionState(state);
            _EnterActionState(changedState);

            if (!Util.IsSinglePlay()
                && GamePlayerStatus == ePlayerStatus.Mine
            )
            {
                OnSendP2P_ActionState(changedState);
            }
        }
    }

    /// <summary>
    /// Maps the current state and a command string to the next state, or None for no change. A
    /// failed Check_Reload while firing returns Fire, so Fire is exited and entered again. A failed
    /// Check_Fire from Idle tries AutoReload instead.
    /// </summary>
    EActionState _GetChangedActionState(EActionState state, string command)
    {
        EActionState eChangeState = EActionState.None;

        if (state == EActionState.Idle)
        {
            if (command == "Check_Fire")
            {
                if (_CheckFire()) eChangeState = EActionState.Fire;
                else AutoReload();
            }
            else if (command == "Check_Reload")
            {
                if (_CheckReload())
                {
                    eChangeState = EActionState.Reload;
                    if (currentWeapon.bMyWeapon)
                    {
                        currentWeapon.Play2DSoundSF("reload");
                    }
                    else
                    {
                        currentWeapon.PlaySoundSF("reload");
                    }
                }
            }
            else if (command == "Check_ChangeWeapon")
            {
                if (_CheckChangeWeapon())
                    eChangeState = EActionState.ChangeWeapon;
            }
            else if (command == "Check_Interaction")
            {
                if (_CheckInteraction()) eChangeState = EActionState.Interaction;
            }
        }
        else if (state == EActionState.Fire)
        {
            if (command == "Check_Reload")
            {
                if (_CheckReload())
                {
                    eChangeState = EActionState.Reload;
                    if (currentWeapon.bMyWeapon)
                    {
                        currentWeapon.Play2DSoundSF("reload");
                    }
                    else
                    {
                        currentWeapon.PlaySoundSF("reload");
                    }
                }
                else
                {
                    eChangeState = EActionState.Fire;
                }
            }
            else if (command == "ToState_Idle")
            {
                eChangeState = EActionState.Idle;
            }
        }
        else if (state == EActionState.Reload)
        {
            // Any command received during Reload stops the reload sound, including commands that
            // leave the state unchanged.
            currentWeapon.StopSoundSF("reload");
            if (command == "ToState_Idle")
            {
                eChangeState = EActionState.Idle;
            }
            else if (command == "Check_ChangeWeapon")
            {
                if (_CheckChangeWeapon())
                {
                    eChangeState = EActionState.ChangeWeapon;
                }
            }
            else if (command == "Check_Fire")
            {
                // During a reload that has not finished, firing is allowed only with ammo left.
                // Otherwise a moving actor is stopped.
                if (bReloadOccur == false)
                {
                    if (_CheckFire()) eChangeState = EActionState.Fire;
                }
                else if (currentWeapon.iRemainAmmun > 0 && _CheckFire())
                {
                    eChangeState = EActionState.Fire;
                }
                else if (IsMoving())
                {
                    StopMove();
                }
            }
        }
        else if (state == EActionState.ChangeWeapon)
        {
            if (command == "ToState_Idle")
            {
                eChangeState = EActionState.Idle;
            }
            else if (command == "Check_Reload")
            {
                if (bAutoReloadWhenChangeWeapon)
                {
                    eChangeState = EActionState.Reload;
                    bAutoReloadWhenChangeWeapon = false;
                }
            }
            else if (command == "Check_Fire" && !IsMyPlayerActor())
            {
                if (_CheckFire()) eChangeState = EActionState.Fire;
            }
        }
        else if (state == EActionState.Interaction)
        {
            if (command == "ToState_Idle")
            {
                eChangeState = EActionState.Idle;
            }
            else if (command == "Check_Fire" && !IsMyPlayerActor())
            {
                if (_CheckFire()) eChangeState = EActionState.Fire;
            }
        }

        return eChangeState;
    }

    /// <summary>
    /// Clears the fire animator flags, stops the weapon and returns the actor to cover. After a
    /// stop by fire it first relinks the virtual waypoint and redraws indicators for the current
    /// view, then blends the upper body out.
    /// </summary>
    public void ExitFireState()
    {
        if (Animator != null)
        {
            Animator.SetBool("ShotSniper", false);
            Animator.SetBool("Shot", false);
            Animator.SetBool("Fire", false);
        }

        if (currentWeapon != null)
        {
            currentWeapon.StopFire();
            bEnableFire = false;
        }
        PlaySoundSF("FireSheath");

        if (bNaviMoveStopByFire)
        {
            SetVirtualWayPoint();
            bIndigatorCheck = true;
            GetWaypointInformationByViewDir(GetViewDirection());
            bNaviMoveStopByFire = false;
            UpperAnimBlend(false);
            ChangeMoving(EMovingState.CoverMove);
        }
        else
        {
            ChangeMoving(EMovingState.CoverMove);
        }
    }

    /// <summary>
    /// Undoes the state being left: Fire goes through ExitFireState and redraws the local player's
    /// indicators. Reload and ChangeWeapon give IK back, and Interaction cancels the bomb
    /// animation, shows the primary weapon and stops the setup sound.
    /// </summary>
    void _ExitActionState(EActionState state)
    {
        bool bNeedIndigatorReset = false;

        if (state == EActionState.Fire)
        {
            ExitFireState();
            bNeedIndigatorReset = true;
        }
        else if (state == EActionState.Reload)
        {
            SetIKEnable(true);
            Animator.SetBool("Reload", false);
        }
        else if (state == EActionState.ChangeWeapon)
        {
            SetIKEnable(true);
            Animator.SetBool("ChangeWeapon", false);
        }
        else if (state == EActionState.Interaction)
        {
            Animator.SetTrigger("Bomb_Cancel");
            SetIKEnable(true);
            HideWeapon(EWeaponSlot.Primary, false);

            if (IsMyPlayerActor())
            {
                Util.StopSound("Bomb_Setup");
            }
        }

        if (bNeedIndigatorReset && IsMyPlayerActor())
        {
            if (waypointCurrent != null)
            {
                waypointCurrent.CallDrawIndigatorOnOffToLink(true, pvp_CheckTeamID_UseWaypoint);
            }
            bIndigatorCheck = true;
        }
    }

    /// <summary>
    /// Starts the new state's camera, animation, IK and sounds, then records the state and zeroes
    /// its timer. Entering Fire takes the actor out of its moving state and hides the local
    /// player's waypoint indicators until Fire is left.
    /// </summary>
    void _EnterActionState(EActionState state)
    {
        bool bNeedIndigatorReset = false;

        if (Animator.GetBool("AfterDamage"))
            Animator.SetBool("AfterDamage", false);

        if (state == EActionState.Fire)
        {
            _StartCameraTrasition(currentWeapon.eType, state);
            if (Animator != null)
            {
                // With the hands flipped, the yaw offset is mirrored and the pitch offset lowered
                // by 2. For example, a stored offset of (3, 1) becomes (-3, -1).
                if (bHandFlip)
                {
                    AimOffsetAdj.x = -originAimOffsetAdj.x;
                    AimOffsetAdj.y = originAimOffsetAdj.y - 2f;
                }
                else
                {
                    AimOffsetAdj.x = originAimOffsetAdj.x;
                }

                if (!bDisableAim)
                    Animator.SetBool("Fire", true);
            }

            if (currentWeapon != null)
            {
                if (!bDisableAim)
                    UpperAnimBlend(true);
                PlaySoundSF("FireDraw");
            }

            ChangeMoving(EMovingState.None);
            bNeedIndigatorReset = true;
        }
        else if (state == EActionState.Reload)
        {
            ReloadRoutine(state);
        }
        else if (state == EActionState.ChangeWeapon)
        {
            _StartCameraTrasition(currentWeapon.eType, state);
            Animator.SetBool("ChangeWeapon", true);
            SetIKEnable(false);
            UpperAnimBlend(true);
            PlaySoundSF("Equip");
            bReloadOccur = false;
        }
        else if (state == EActionState.Interaction)
        {
            Animator.ResetTrigger("Bomb_Cancel");
            Animator.ResetTrigger("Bomb_Install");
            Animator.ResetTrigger("Bomb_Uninstall");

            bool bOffenceTeam = Util.IsOffenceTeam();
            if (bOffenceTeam)
            {
                Animator.SetTrigger("Bomb_Install");
                if (IsMyPlayerActor())
                {
                    Util.PlaySound("Bomb_Setup", UISound.Trigger.Custom);
                }
            }
            else
            {
                Animator.SetTrigger("Bomb_Uninstall");
            }
            SetIKEnable(false);
            HideWeapon(EWeaponSlot.Primary, true);
        }

        eActionState = state;
        _actionStateTime = 0f;

        if (bNeedIndigatorReset && IsMyPlayerActor())
        {
            if (waypointCurrent != null)
            {
                waypointCurrent.CallDrawIndigatorOnOffToLink(false, pvp_CheckTeamID_UseWaypoint);
            }
            bIndigatorCheck = false;
        }
    }

    /// <summary>
    /// Packet: net id, SYNC_CHANGE_FSM, state as a byte and aim direction, then, for ChangeWeapon
    /// only, the id of the weapon being switched to, and last the position as three floats.
    /// Receivers read the weapon id based on the state.
    /// </summary>
    void OnSendP2P_ActionState(EActionState state)
    {
        if (IsDead()) return;

        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write(uNetId);
        packet.Write((ushort)P2PItemCode.SYNC_CHANGE_FSM);
        packet.Write((byte)state);
        packet.Write(GetAimDirection());

        if (state == EActionState.ChangeWeapon)
        {
            packet.Write(InventoryManager.weaponToChange.iActorID);
        }

        packet.Write(position.x);
        packet.Write(position.y);
        packet.Write(position.z);

        gameNet.TCP.SendPacket(Assets.Scripts.Cores.Networks.PacketType.Game);
    }

    /// <summary>
    /// Sent only in PVP. The local actor sends under its own id, and an AI actor's change is sent
    /// only by the host under the host id. Other actors send nothing. The actor's own id follows
    /// the item code either way.
    /// </summary>
    void OnSendP2P_InverseDir(bool Inverse)
    {
        if (IsDead()) return;
        if (!Util.IsPVPModePlay()) return; // pvp

        uint packetOwnerId = uNetId;
        if (IsMyPlayerActor())
        {
            packetOwnerId = uNetId;
        }
        else if (IsAIPlayerActor())
        {
            if (!Util.IsHost())
                return;
            packetOwnerId = Core.Singleton.Get<GameRegistry>().HostID;
        }
        else
        {
            return;
        }

        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write(packetOwnerId);
        packet.Write((ushort)P2PItemCode.SYNC_INVERSEDIR);
        packet.Write(uNetId);
        packet.Write(Inverse);

        gameNet.TCP.SendPacket(Assets.Scripts.Cores.Networks.PacketType.Game);
    }


    /// <summary>
    /// Packet: net id, RESURRECT_POSITION_PVP, then the player id, start index and team id to
    /// respawn at.
    /// </summary>
    public void OnSendP2P_ResurrectPosition_PVP(uint playerID, byte playerStartIndex, byte teamID) //pvp
    {
        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write(uNetId);
        packet.Write((ushort)P2PItemCode.RESURRECT_POSITION_PVP);
        packet.Write(playerID);
        packet.Write(playerStartIndex);
        packet.Write(teamID);

        gameNet.TCP.SendPacket(Assets.Scripts.Cores.Networks.PacketType.Game);
    }

    /// <summary>
    /// Resurrects at the given team's player start. Any exception, such as a missing team or start,
    /// skips the resurrect.
    /// </summary>
    public void OnRecvP2P_ResurrectPosition_PVP(byte playerStartIndex, byte teamID) //pvp
    {
        try
        {
            GameInfo info = GameEngine.instance.currentGameinfo;
            PlayerStart playerstart = info.teamInfos[teamID].GetPlayerStart(playerStartIndex);

            Resurrect(playerstart);
        }
        catch (Exception)
        {
            return;
        }
    }

    /// <summary>
    /// Packet: net id, SYNC_ASSIST_POINT_PVP, the net id again, then the assist count.
    /// </summary>
    public void OnSendP2P_Assist_PVP(short assist) {
        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write(uNetId);
        packet.Write((ushort)P2PItemCode.SYNC_ASSIST_POINT_PVP);
        packet.Write(uNetId);
        packet.Write(assist);

        gameNet.TCP.SendPacket(Assets.Scripts.Cores.Networks.PacketType.Game);
    }

    public void OnRecvP2P_Assist_PVP(short assist) {
        this.assist = assist;
    }

    /// <summary>
    /// Picks the camera set for a state: Sniper or Fire when firing, Cover or Idle when idle, Idle
    /// otherwise. The transition time comes from the table by state, except that a single-shot
    /// sniper switches instantly.
    /// </summary>
    public void _StartCameraTrasition(EWeaponType type, EActionState state)
    {
        string name = string.Empty;
        float trasitionTime = cameraTransitionTime[(int)state];

        if (state == EActionState.Idle)
        {
            if (eMovingState == EMovingState.CoverMove)
            {
                name = "Cover";
            }
            else
            {
                name = "Idle";
            }
        }
        else if (state == EActionState.Fire)
        {
            if (type == EWeaponType.Sniper)
            {
                name = "Sniper";
                if (currentWeapon != null) {
                    currentWeapon.OnSnipeScopeSound();
                }

                // 저격총 싱글샷은 전환시간을 짧게 한다.
                if (currentWeapon.eShotMode == EShotMode.SingleShot)
                {
                    trasitionTime = 0f;
                }
            }
            else
            {
                name = "Fire";
            }
        }
        else if (state == EActionState.Reload || state == EActionState.ChangeWeapon ||
                 state == EActionState.Interaction)
        {
            name = "Idle";
        }

        ChangeCameraSet(name, trasitionTime, GameInput);
    }

    void _AutoTarget()
    {
        if (GameEngine.instance != null &&
            GameEngine.instance.currentGameinfo != null &&
            GameEngine.instance.currentGameinfo.currentGameCamera != null)
        {
            GameEngine.instance.currentGameinfo.currentGameCamera.bAutoTarget = true;
        }
    }

    /// <summary>
    /// Axis input turns the view and the aim by the same pitch and yaw.
    /// </summary>
    public override void RotateAxis(float PitchAngle, float YawAngle)
    {
        RotateView(PitchAngle, YawAngle, 0.0f, true);
        RotateAim(PitchAngle, YawAngle);
    }

    /// <summary>
    /// Runs base rotation except during waypoint moves, where the move sets the facing. It syncs
    /// aim to view unless auto-targeting. It also drives the run blend from velocity relative to
    /// facing, only while moving when avoidance is on, or while the agent is enabled otherwise.
    /// </summary>
    public override void UpdateRotationAndView(float timeDelta, float timeCurrent)
    {
        if (naviAgent != null && naviAgent.updateRotation)
        {
            if (naviAgent.pathPending)
            {
                RotateTo(transform.forward, Vector3.up, true);
            }
        }
        if (eMovingState != EMovingState.MoveWayPoint)
        {
            base.UpdateRotationAndView(timeDelta, timeCurrent);
        }

        bool autoAiming = IsMyPlayerActor() && gunSkillManager != null && gunSkillManager.IsAutoTargeting();
        if (!autoAiming)
        {
            SyncAimToView();
            SetAimAnim();
        }

        if (naviAgent != null)
        {
            if (bConflictBetweenCharacter)
            {
                if (eMovingState != EMovingState.MoveWayPoint)
                    return;
            }
            else
            {
                if (!naviAgent.enabled)
                    return;
            }

            if (Animator != null)
            {
                // Velocity is expressed as a fraction of move speed: at speed 5, moving straight
                // ahead at 5 gives forward 1 and side 0.
                float forwardAmt = Vector3.Dot(transform.forward, vVelocity) / fMoveSpeed_s;
                float sideAmt = Vector3.Dot(transform.right, vVelocity) / fMoveSpeed_s;
                Animator.SetFloat("Velocity fw", forwardAmt);
                Animator.SetFloat("Velocity side", sideAmt);
            }
        }
    }
    /// <summary>
    /// Adds the current recoil to the aim pitch on each call, so recoil builds up in rAimOffset. It
    /// then sets the pitch blend, including the extra offset, and turns the root by the aim yaw.
    /// AI-controlled actors are skipped.
    /// </summary>
    public void SetAimAnim()
    {
        if (!bAIControlled)
        {
            rAimOffset.Pitch += resultRecoilVector.x;
            float pitch = rAimOffset.Pitch + AimOffsetAdj.y;
            Animator.SetFloat("AimPitch", GetPitchRatio(pitch));

            Quaternion aimRotation = Quaternion.AngleAxis(rAimOffset.Yaw, Vector3.up);
            Animator.rootRotation = aimRotation;
        }
    }

    /// <summary>
    /// Maps a pitch angle to a blend value from -1 to 1. At 45 degrees the ratio is 0.5 times the
    /// curve at 0.5; at -45 it is the negative of 0.5 times the curve at 0.5. Positive angles
    /// sample the curve at 1 - ratio and negative ones at ratio.
    /// </summary>
    public float GetPitchRatio(float angle)
    {
        float ratio = 0;
        float absAngle = Mathf.Abs(angle);
        ratio = absAngle / 90f;

        if (angle >= 0)
            ratio *= AimPitchCurve.Evaluate(1 - ratio);
        else
        {
            ratio *= AimPitchCurve.Evaluate(ratio);
            ratio *= -1f;
        }

        return ratio;
    }

    /// <summary>
    /// Sets the weapon's fire origin, pushed forward by adjustFireFrom, and its destination at
    /// maximum range. For the local player it refines the destination by auto-aim or raycast and
    /// marks a live enemy under the crosshair. It also focuses depth of field on the hit point
    /// while firing.
    /// </summary>
    public override void SetWeaponTarget(Vector3 aimfrom, Vector3 aimTo, Vector3 direction)
    {
        Vector3 dpos = this.position;
        bTargetAimed = false;

        if (aimTargetTr.Length > 0)
        {
            dpos = aimTargetTr[0].position;
        }

        if (currentWeapon != null)
        {
            // Fire destination lies one full range beyond the pushed origin. With range 50 and
            // push 1.5, it is 51.5 units from the aim origin.
            currentWeapon.vFireFrom = aimfrom + (direction * adjustFireFrom); // 무기의 앞쪽 끝이 충돌 범위 밖으로 나오게끔 쏘게 '해야할' 위치를 앞으로...
            currentWeapon.vFireDest = currentWeapon.vFireFrom + (direction * currentWeapon.fMaxRange); // 앞일 끝의 위치 + 방향 * 사정거리 = 목적지

            if (!IsMyPlayerActor())
            {
                return;
            }

            if (IsMyPlayerActor() && (bool)gunSkillManager.bAutoAim)
            {
                currentWeapon.vFireDest = gunSkillManager.GetNearestEnemyPos();
            }
            else
            {
                RaycastHit info;

                bool bRS = Physics.Raycast(currentWeapon.vFireFrom, direction, out info, currentWeapon.fMaxRange, currentWeapon.rayLayerMask.value);
                
                if (bRS == true)
                {
                    currentWeapon.vFireDest = info.point;

                    GameObject obFireDest = info.collider.gameObject;
                    // A hit box hit marks a live enemy as targeted and lights the aim colour;
                    // team-mates and the dead are ignored.
                    if (obFireDest.layer == GameRayCheckLayer.CharacterHitBoxLayer)
                    {
                        GameActor target = obFireDest.GetComponent<HitBox>().OwnerActor;
                        if (target != null && !target.IsDead())
                        {
                            if (!target.IsSameTeam(this))
                            {
                                target.bTarget = true;
                                bTargetAimed = true;
                            }
                        }
                    }

                    if (eActionState == EActionState.Fire)
                    {
                        dpos = info.point;
                    }
                }
            }
        }

        if (IsMyPlayerActor())
        {
            bool bfire = false;
            if (eActionState == EActionState.Fire)
            {
                bfire = true;
            }

            if (currentCamera != null)
            {
                currentCamera.SetFocusDOF(dpos, bfire);
            }
        }
    }

    /// <summary>
    /// On each shot it sets the fire layer to full, or to zero without aiming, and raises the
    /// weapon's shot flag. The local player's weapon also gets its recoil here.
    /// </summary>
    public override void NotifyShot()
    {
        if (Animator != null && iFireAnimLayerIndex != -1)
        {
            if (bDisableAim)
            {
                Animator.SetLayerWeight(iFireAnimLayerIndex, 0f);
            }
            else
            {
                Animator.SetLayerWeight(iFireAnimLayerIndex, 1f);
            }

            if (currentWeapon != null)
            {
                Animator.SetBool(currentWeapon.strShotAnimFlag, true);
            }
            else
            {
                Animator.SetBool("Shot", true);
            }
        }

        if (IsMyPlayerActor())
        {
            currentWeapon.RecoilOccur();
        }
    }

	// player input, action by ui, skill fsm command, FSM,
    public void OnChangeActionState(string newState)
    {
        EventActionProcess(eActionState, newState);
    }

    /// <summary>
    /// Master copies ignore the peer's state command. Others run it through the normal state
    /// machine and point the weapon along the received aim.
    /// </summary>
    public void OnHandleChangeActionState(string netSyncState, Vector3 position, float faceAngle, Vector3 AimDirection)
    {
        if (IsMaster()) return;

        EventActionProcess(eActionState, netSyncState);

        SetWeaponDirection(AimDirection);
    }

    /// <summary>
    /// Reacts to animation events: it swaps the weapon, applies a finished reload, drives the jump
    /// slide, ends damage reactions, and resets flags at the end of moves, shots and cover. The
    /// base handler runs after every event.
    /// </summary>
    public override void OnAnimEvent(string eventparam)
    {
        switch (eventparam)
        {
            // 무기 교체
            case "ChangeWeapon":
            {
                // The swap happens only while still in ChangeWeapon; a successful swap may
                // immediately start a reload.
                if (eActionState == EActionState.ChangeWeapon)
                    if (ChangeWeapon() && currentWeapon != null)
                    {
                        AutoReload();
                    }

                Animator.SetBool("ChangeWeapon", false);
                break;
            }

            case "Reload":
            {
                // A reload event refills only the weapon the reload started on. If a skill or
                // weapon change cancelled it, nothing refills.
                if (eActionState == EActionState.Reload && reloadWeapon == currentWeapon && bReloadOccur)
                {
                    ReloadImmediately();
                }

                break;
            }

            case "MovingStartOnJump":
            {
                if (!IsDead())
                {
                    if (bConflictBetweenCharacter)
                    {
                        naviAgent.enabled = false;
                    }

                    StartCoroutine("JumpMovingPosition");
                }

                break;
            }

            case "MovingEndOnJump":
            {
                StopCoroutine("JumpMovingPosition");
                if (bConflictBetweenCharacter)
                {
                    naviAgent.enabled = true;
                }
                break;
            }

            // Ends the jump slide and starts the normal move coroutine, which does the actual
            // pathing to the target.
            case "JumpMoveEnd":
            {
                if (!IsDead())
                {
                    SetIKEnable(true);
                    Animator.SetBool("JumpRun", false);
                    Animator.SetBool("Run", true);

                    StartCoroutine("MovingWayPoint");
                }

                break;
            }

            case "AfterDamage":
            {
                if (eActionState != EActionState.Fire) Animator.SetBool("AfterDamage", true);
                Animator.SetBool("Damage", false);
                break;
            }

            case "ActionEndOnMoving":
            {
                if (eMovingState == EMovingState.MoveWayPoint)
                {
                    UpperAnimBlend(false);
                }
                if (eActionState == EActionState.ChangeWeapon)
                {
                    EventActionProcess(eActionState, "ToState_Idle");
                }
                break;
            }

            case "WinPoseStart":
            {
                SetIKEnable(false);
                UpperAnimBlend(false);
                Animator.SetFloat("HandType", 0f);
                bHandFlip = false;
                SetWeaponHandType();
                break;
            }

            // 저격총 발사하고 난 다음에 true값으로 끌어낸것을 false로 돌린다. Stop을 안시켜도 히트박스에 들어갈수 있도록 원활하게...
            case "SnipeShotEnd":
            {
                Animator.SetBool(currentWeapon.strShotAnimFlag, false);
                break;
            }

            case "IK_Enable":
            {
                #region AnimatorEvent
                SetIKEnable(true);
                #endregion
                break;
            }

            case "IK_Disable":
            {
                #region AnimatorEvent
                SetIKEnable(false);
                #endregion
                break;
            }
            // Leaving cover re-enables throw skills, which SubOnInput limits to one per cover
            // cycle.
            case "CoverFlagReset":
            {
                Animator.SetBool("Cover", false);
                bThrowEnable = true;
                break;
            }
        }
        base.OnAnimEvent(eventparam);
    }

    /// <summary>
    /// The death animation starts the ragdoll here when it is enabled.
    /// </summary>
    public override void OnCustomAnimEvent(string eventName)
    {
        base.OnCustomAnimEvent(eventName);
        switch (eventName)
        {
            case "RagdollStart":
            {
                if (bPlayerRagdollEnable)
                {
                    playerRagdollComp.SetRagDoll(true);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Refills the current weapon at once and ends any reload in progress.
    /// </summary>
    public void ReloadImmediately()
    {
        if (currentWeapon != null)
            currentWeapon.Reload();
        bReloadOccur = false;
    }

    public void ReloadImmediatelyAllWeapon()
    {
        ReloadImmediately();
        if (InventoryManager != null)
        {
            Weapon nextWeapon = InventoryManager.FindNextWeapon(currentWeapon);
            if (nextWeapon != null)
            {
                nextWeapon.Reload();
            }
        }
        bReloadOccur = false;
    }

    /// <summary>
    /// God mode ignores all damage, which covers the time from spawn to first arrival. The ragdoll
    /// keeps the damage for its death response, and damage animation plays unless a skill is
    /// running. The local player sees a damage effect, and damage types above Normal also muffle
    /// sound.
    /// </summary>
    public override void OnAttacked(GameActor attacker, DamageInstance dmgInstance, bool bNetWork = false)
    {
        if (bGodMode)
            return;

        if (bPlayerRagdollEnable)
        {
            playerRagdollComp.dmgInstance = dmgInstance;
        }
        base.OnAttacked(attacker, dmgInstance, bNetWork);

        if (Animator != null && !skillManager.IsInSkillState)
        {
            Animator.SetBool("Cover", false);
            Animator.SetBool("AfterDamage", false);
            Animator.SetBool("Damage", true);
        }

        if (IsMyPlayerActor() && dmgInstance != null)
        {
            var attackerActor = attacker as GameCharacter;
            if (attackerActor != null)
            {
                GameUI.instance.ShowDamagedEffect(attackerActor, dmgInstance.eDamageType);
            }
        }

        if (IsMyPlayerActor() && dmgInstance != null && dmgInstance.eDamageType > DamageType.Normal &&
                null != currentCamera && currentCamera.gameObject.activeSelf)
            currentCamera.SetLowPassFilter(3.6f);
    }

    /// <summary>
    /// Updates the local player's HUD with ammo, health, recoil spread and aim state. A rocket
    /// whose ammo does not regenerate shows its reserve as the second number.
    /// </summary>
    public void UpdateMyUI()
    {
        if (IsMyPlayerActor() == false) return;
        if (GameUI.instance == null) return;

        int currentAmmo = (int)currentWeapon.iAmmunRound;

        if (currentWeapon.eType == EWeaponType.Rocket && currentWeapon.GetAmmoIncreaseRate() <= 0)
        {
            // round == 1 이면 ui에 표시되는 숫자를 reserv로 바꾼다.
            currentAmmo = currentWeapon.iAmmunReserv;
        }

        GameUI.instance.SetUI_BulletRemain((int)currentWeapon.iRemainAmmun, currentAmmo);

        GameUI.instance.UIWnd_SetHP(fHealth_s, (int)Status.MaxHealth_s);

        DynamicUI.instance.ControlRecoil(currentWeapon.recoilSpreadAngle, currentWeapon.GetMaxSpreadAngle());
        DynamicUI.instance.AimColorSet(bTargetAimed);
        DynamicUI.instance.SetAimType(eActionState, currentWeapon.eType, currentWeapon.reloadSpeed, interactionTime, InteractionObject != null);

        for (int i = 0; i < myTraceUI.Length; i++)
        {
            if (myTraceUI[i].uiInstanced == null) continue;

            // 대상 타겟 체력.
            ETraceUIType res = myTraceUI[i].uiType;
            if (res == ETraceUIType.ETraceUIType_Target)
            {
                if (bTargetAimed)
                {
                    myTraceUI[i].uiInstanced.SetActive(bTargetAimed);
                    var helper = myTraceUI[i].dynamicHelper;
                    if (helper != null && Status != null)
                    {
                        helper.UpdateGage(fHealth_s, (int)Status.MaxHealth_s);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the spectated actor's ammo and health, and only when this actor is the camera target.
    /// </summary>
    public void UpdateTargetUI()
    {
        if (SpectatingHelper.IsSpectating == false) return;
        if (GameUI.instance == null) return;

        GameCharacter pCharacter = SpectatingHelper.GetCameraTarget();
        if (pCharacter != this as GameCharacter) return;

        int currentAmmo = (int)currentWeapon.iAmmunRound;

        if (currentWeapon.eType == EWeaponType.Rocket && currentWeapon.GetAmmoIncreaseRate() <= 0)
        {
            // round == 1 이면 ui에 표시되는 숫자를 reserv로 바꾼다.
            currentAmmo = currentWeapon.iAmmunReserv;
        }

        GameUI.instance.SetUI_BulletRemain((int)currentWeapon.iRemainAmmun, currentAmmo);

        GameUI.instance.UIWnd_SetHP(fHealth_s, (int)Status.MaxHealth_s);
    }

    /// <summary>
    /// Enables each move button only if the current waypoint has a link in that direction, found
    /// the same way OnInput looks for a move target.
    /// </summary>
    public void MoveGUICheck()
    {
        if (!IsMyPlayerActor())
            return;

        if (GameUI.instance == null || GameUI.instance.controller == null)
            return;

        if (waypointCurrent == null)
            return;

        if (!Util.IsPVPModePlay() && bLockInput)
            return;

        bool bEnable = false;
        for (int i = 0; i < GameUI.instance.controller.btnMove.Length; i++)
        {
            bEnable = false;
            if (bDrawIndigatorMode)
            {
                if (waypointCurrent.GetWayPointIndigatorMode(i, baseWaypoint, pvp_CheckTeamID_UseWaypoint) != null)
                    bEnable = true;
            }
            else if (waypointCurrent.GetWayPoint(i, GetViewDirection(), bInverseWP, true) != null)
                bEnable = true;

            GameUI.instance.controller.MoveBtnOnOff(i, bEnable);
        }
    }

    /// <summary>
    /// Handles events pushed from outside: a forced move that locks input, game start spawning,
    /// toggles for input during moves, and warps to a cover node. Other events go to the base.
    /// </summary>
    public override void OnActorEvent(ActorEvent eventfromactor)
    {
        if (eventfromactor == null)
            return;

        // 외부에서 강제적으로 이벤트 처리를 할때 쓰인다.
        switch (eventfromactor.eEventID)
        {
            case EActorEvent.MoveTo:
            {
                if (eventfromactor.actorVar1 == null)
                    return;
                if (!eventfromactor.actorVar1.IsSameOrSubClass(typeof(WayPoint)))
                    return;

                MoveTo((WayPoint)eventfromactor.actorVar1);
                bMoveByForce = true;
                bLockInput = true;
                break;
            }

            case EActorEvent.GameStart:
            {
                if (userSlotType != UserSlotType.DisableSlot)
                {
                    SpawnPlayerStartAndMove();

                    if (bMercenaryAIControlled)
                    {
                        MercenaryAIController mer_Control =
                            Controller as MercenaryAIController;

                        if (mer_Control != null) mer_Control.Hold = false;

                        if (Util.IsSinglePlay())
                        {
                            StartCoroutine(mer_Control.PauseAttacking());
                        }
                    }

                    pvp_CheckTeamID_UseWaypoint = -1;

                    if (Util.IsTeamPlay())
                    {
                        pvp_CheckTeamID_UseWaypoint = TeamID;
                    }
                }

                break;
            }

            case EActorEvent.ActionControl:
            {
                switch (eventfromactor.intVar1)
                {
                    // 100 disables move input for the whole of each move and 101 enables it again;
                    // other values change nothing.
                    case 100:
                        bDisableKeyInputInMoving = true;
                        break;

                    case 101:
                        bDisableKeyInputInMoving = false;
                        break;
                }

                break;
            }

            case EActorEvent.CoverNodeWarp:
            {
                WayPoint dest = null;

                // AI-controlled actors warp to the second variable and others to the first.
                if (bAIControlled)
                {
                    dest = (WayPoint)eventfromactor.actorVar2;
                }
                else
                {
                    dest = (WayPoint)eventfromactor.actorVar1;
                }

                if (dest != null)
                {
                    WarpToWaypoint(dest);
                }

                break;
            }

            default:
            {
                base.OnActorEvent(eventfromactor);
                break;
            }
        }
    }

    /// <summary>
    /// Finds the nearest player start's waypoint, or else the nearest waypoint, and moves there
    /// locked and invulnerable until the first arrival. A MultyCoverPoint destination turns on
    /// indicator mode for the local player. With no destination, input is unlocked right away.
    /// </summary>
    public void SpawnPlayerStartAndMove()
    {
        if (IsDead())
            return;

        WayPoint wayPointDest = null;

        plrStart = FindClosestPlayerStart();

        if (plrStart != null)
        {
            wayPointDest = plrStart.waypointToMove;

            if (plrStart.DisableRotateCamera)
            {
                bLockAxisInput = true;
            }
            else
            {
                bLockAxisInput = false;
            }
        }

        if (wayPointDest == null)
        {
            wayPointDest = GetGameInfo().GetLevelInfo().FindClosestWayPoint(transform.position, -1);
        }

        if (wayPointDest != null)
        {
            bStartFirstMove = true;
            bLockInput = true;
            bGodMode = true;

            MoveTo(wayPointDest);

            if (wayPointDest is MultyCoverPoint)
            {
                if (Util.IsGameEngineDev())
                {
                    SetObstacleAvoidance(ObstacleAvoidanceType.MedQualityObstacleAvoidance);
                    bConflictBetweenCharacter = true;
                }

                if (IsMyPlayerActor())
                {
                    if (GameUI.instance != null)
                    {
                        GameUI.instance.SetMoveButtonColor();
                    }

                    AddLineRendererOnVirtualWayPoint(waypointTo);
                    bDrawIndigatorMode = true;

                }
            }
        }
        else
        {
            bLockInput = false;
        }
    }

    /// <summary>
    /// Teleports onto a waypoint through the agent, moves the actor's waypoint membership and
    /// refreshes indicators and buttons. The agent's enabled state is restored afterward. Without
    /// an agent, nothing happens.
    /// </summary>
    public void WarpToWaypoint(WayPoint waypointAct)
    {
        if (naviAgent != null)
        {
            bool bBackNaviEnable = naviAgent.enabled;
            naviAgent.enabled = true;
            naviAgent.Stop();
            naviAgent.ResetPath();
            naviAgent.Warp(waypointAct.position); //Navi

            if (waypointCurrent != null)
            {
                waypointCurrent.OnLeaveActor(this);
                baseWaypoint = EWayPointLinkDir.None;
                if (IsMyPlayerActor())
                {
                    waypointCurrent.CallDrawIndigatorOnOffToLink(false, pvp_CheckTeamID_UseWaypoint);
                }
            }

            waypointTo = waypointAct;
            waypointCurrent = waypointTo;
            waypointCurrent.OnEnterActor(this);
            if (IsMyPlayerActor())
            {
                bIndigatorCheck = true;
                GetWaypointInformationByViewDir(GetViewDirection());
            }

            if (!bAIControlled)
            {
                MoveGUICheck();
                MoveGUICheck();
            }

            naviAgent.enabled = bBackNaviEnable;
        }
    }

    PlayerStart plrStart;

    public PlayerStart FindClosestPlayerStart()
    {
        return teamInfo.GetClosestPlayerStart(position, userSlotType); //Navi
    }

    public PlayerStart FindFixedPlayerStart()
    {
        return teamInfo.GetPlayerStart_MultiPlayGameStart(playerSeatIndex);
    }

    /// <summary>
    /// Returns the safe-zone start index from the first team's list, or 0 if the lookup throws.
    /// </summary>
    public byte FindPlayerStartIndex_FFA_Safezone(Assets.Scripts.User.Player respawnPlayer)
    {
        try
        {
            GameInfo info = GameEngine.instance.currentGameinfo;

            return info.teamInfos[0].GetPlayerStartIndex_FFA_Safezone(respawnPlayer);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns a random start index from the respawning player's team list, or 0 if the lookup
    /// throws.
    /// </summary>
    public byte FindPlayerStartIndex_Team_Random(Assets.Scripts.User.Player respawnPlayer)
    {
        try
        {
            GameInfo info = GameEngine.instance.currentGameinfo;

            return info.teamInfos[respawnPlayer.TeamID].GetPlayerStartIndex_Team_Random(respawnPlayer);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// For a player-controlled actor it turns the root bone by the aim yaw while firing or
    /// interacting, and straightens it otherwise. In multiplayer it drops a stale Fire flag on
    /// remote and AI actors outside Fire.
    /// </summary>
    void LateUpdate()
    {
        if (rootTr != null && !bAIControlled && !bMercenaryAIControlled)
        {
            if (Animator.GetBool("Fire") || eActionState == EActionState.Interaction)
            {
                rootTr.localRotation = Quaternion.AngleAxis(rAimOffset.Yaw + AimOffsetAdj.x, Vector3.up);
            }
            else
            {
                rootTr.localRotation = Quaternion.identity;
            }
        }

        if (gunSkillManager != null)
        {
            gunSkillManager.LateUpdate();
        }

        if (Util.IsMultiPlay())
        {
            if (IsOpponentPlayerActor() == true || IsAIPlayerActor() == true)
            {
                if (Animator != null && eActionState != EActionState.Fire)
                {
                    // 애니메이션이 튀는거 방지.
                    if (Animator.GetBool("Fire"))
                    {
                        Animator.SetBool("Fire", false);
                    }
                }
            }
        }

        UpdateHpUI();
    }

    /// <summary>
    /// The local player's skill target is TargetAimedActor; others use the base choice.
    /// </summary>
    public override GameActor GetSkillTarget()
    {
        if (!IsMyPlayerActor())
            return base.GetSkillTarget();
        return TargetAimedActor;
    }

    /// <summary>
    /// Resets health, fire and move flags right away, then waits in CheckStartResurrect until the
    /// death clean-up finishes, or skips the wait when forced, before SubResurrect places the
    /// actor.
    /// </summary>
    public void Resurrect(PlayerStart respawnPlayerStart = null, bool bForceResurrect = false)
    {
        bEnd = false;
        Animator.Rebind();

        StopCoroutine("JumpMovingPosition");

        if (naviAgent != null)
        {
            naviAgent.enabled = true;
        }

        InitHealth();
        SetInvincible();
        bBurstShotOccur = false;
        bBurstReady = false;
        bAI_Character_Delay_Fire = false;
        bAI_Character_Delay_Fire_Finish = false;
        bEnableFire = false;
        bUnderSnipeFireReady = false;
        bMoveByForce = false;
        bNaviMoveStopByFire = false;
        if (Controller != null)
        {
            Controller.OnResurrect();
        }

        StartCoroutine(CheckStartResurrect(respawnPlayerStart, bForceResurrect));
        bFastBackRotation = false;
    }

    IEnumerator CheckStartResurrect(PlayerStart respawnPlayerStart, bool bForceResurrect)
    {
        while (true)
        {
            if (bResurrectEnable || bForceResurrect)
            {
                bResurrectEnable = false;
                SubResurrect(respawnPlayerStart);
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Picks the respawn point from the mode's respawn type. It warps there and moves to the
    /// start's waypoint locked, or stays put in cover. It then refills weapons, resets HUD, camera,
    /// sounds and hit boxes, and faces the destination.
    /// </summary>
    void SubResurrect(PlayerStart respawnPlayerStart)
    {
        if (bPlayerRagdollEnable)
        {
            playerRagdollComp.Resurrect();
        }

        ClearAnimatorTransition();

        bInverseWP = false;

        WayPoint wayPointDest = null;

        ERespawnType respawnType = ERespawnType.NearWaypoint;
        if (Util.IsMultiPlay())
        {
            dfModeInfo modeInfo = Util.GetCurrModeInfo();
            if (modeInfo != null)
            {
                respawnType = modeInfo.respawnType;
            }
        }

        if (bChangeLine)
        {
            respawnType = ERespawnType.PlayerStart;
            bChangeLine = false;
        }

        switch (respawnType)
        {
            case ERespawnType.PlayerStart:
            {
                plrStart = FindClosestPlayerStart();
                if (plrStart != null)
                {
                    WarpPosition(plrStart.position);
                    wayPointDest = plrStart.waypointToMove;
                }
                break;
            }
            case ERespawnType.DeadPosition:
            {
                wayPointDest = null;
                break;
            }
            case ERespawnType.PlayerStart_FFA_Safezone:
            case ERespawnType.PlayerStart_Team_Random:
            {
                if (respawnPlayerStart != null)
                {
                    WarpPosition(respawnPlayerStart.position);
                    wayPointDest = respawnPlayerStart.waypointToMove;
                }
                break;
            }
            case ERespawnType.PlayerStart_Fixed:
            {
                plrStart = FindFixedPlayerStart();
                if (plrStart != null)
                {
                    WarpPosition(plrStart.position);
                    wayPointDest = plrStart.waypointToMove;
                }

                break;
            }

            default:
            {
                wayPointDest = GetGameInfo().GetLevelInfo().FindClosestWayPoint(transform.position, GetTeamID());

                break;
            }
        }

        // In team play the move is issued even if no destination was found. In other modes a
        // missing destination leaves the actor in cover with input unlocked.
        if (Util.IsTeamPlay())
        {
            MoveTo(wayPointDest);
            bMoveByForce = true;
            bLockInput = true;
        }
        else if (wayPointDest != null)
        {
            MoveTo(wayPointDest);
            bMoveByForce = true;
            bLockInput = true;
        }
        else
        {
            ChangeMoving(EMovingState.CoverMove);
            bLockInput = false;
        }

        ReloadImmediatelyAllWeapon();
        bDisableFireInput = false;
        bTarget = false;

        if (IsMyPlayerActor())
        {
            var inGameScene = Core.ScenePresenter as InGameScene;
            if (inGameScene != null)
            {
                inGameScene.GameMode.StopSpectating();
            }

            GameUI.instance.ShowResurrectTimerUI(false, 0);
            string noticeText = Util.GetIntLanguageTable(9103, 3f);
            GameUI.instance.UIWnd_ShowSimpleNotice(true, noticeText, 3f, float.MaxValue);

            if (null != currentCamera)
            {
                currentCamera.SetOnGrayScale(false);
                currentCamera.SetLowPassFilter(0f);
            }

            if (skillManager != null)
            {
                skillManager.RefillSkillCount();
            }
        }

        if (null != currentCamera)
        {
            currentCamera.SetLowPassFilter(0f);
        }

        if (null != _soundManager)
        {
            if(!Util.IsMultiPlay())_soundManager.ResetResurrectionBGM();
            StopSoundSF("Respawn");
        }
        SetImmuneEffect(3.0f);
        _Resurrect_StartTime = float.MaxValue;

        BoxCollider boxCollider = null;
        for (int i = 0; i < hitBoxArray.Length; i++)
        {
            boxCollider = hitBoxArray[i].gameObject.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                boxCollider.enabled = true;
            }
        }

        if (iDamageAnimLayerIndex != -1)
        {
            Animator.SetLayerWeight(iDamageAnimLayerIndex, 1f);
        }

        if (IsMyPlayerActor() && CutSceneControl.instance != null)
        {
            CutSceneControl.instance.bWinOccur = false;
            CutSceneControl.instance.bLoseOccur = false;
        }

        if (wayPointDest != null)
        {
            Vector3 forDir = wayPointDest.position - position;
            forDir = forDir.normalized;
            rViewRotation.RotateToward(forDir, 360f);
            wayPointDest.CallDrawIndigatorOnOffToLink(false, pvp_CheckTeamID_UseWaypoint);
        }

        if (currentWeapon != null)
        {
            SetCurrentWeapon(currentWeapon);
        }

        SetFlameDeBuff(false);
    }

    /// <summary>
    /// Revives a dead actor in place for a cutscene, clearing its health, animator flags and camera
    /// effects, without any respawn move.
    /// </summary>
    public void Resurrect_forCutScene()
    {
        if (!IsDead()) return;
        StopCoroutine("JumpMovingPosition");

        InitHealth();
        if (Controller != null)
        {
            Controller.OnResurrect();
        }

        ClearAnimatorTransition();
        if (Animator != null)
        {
            Animator.SetBool("Dead", false);
        }

        if (null != currentCamera)
        {
            currentCamera.SetOnGrayScale(false);
            currentCamera.SetLowPassFilter(0f);
        }

        StopSoundSF("Respawn");
        _Resurrect_StartTime = float.MaxValue;
    }

    void WarpPosition(Vector3 pos)
    {
        if (naviAgent != null)
        {
            naviAgent.Stop();
            naviAgent.ResetPath();
            naviAgent.Warp(pos);
        }
    }

    /// <summary>
    /// Maps weapon reload speed to the animator speed. It subtracts 1.66, clamps below at -1.66 and
    /// divides positive results by 4.98. Speed 3.32 gives 0.333, speed 1 gives -0.66 and speed 0
    /// gives -1.66.
    /// </summary>
    void ReloadRoutine(EActionState state)
    {
        _StartCameraTrasition(currentWeapon.eType, state);

        float reloadFloat = currentWeapon.reloadSpeed - 1.66f;
        if (reloadFloat<-1.66f)
        {
            reloadFloat = -1.66f;
        }
        else if (reloadFloat > 0)
        {
            reloadFloat = reloadFloat / 4.98f;
        }

        Animator.SetFloat("reloadSpeed", reloadFloat);
        Animator.SetBool("Reload", true);
        UpperAnimBlend(true);

        SetIKEnable(false);
        bReloadOccur = true;
        reloadWeapon = currentWeapon;
    }

    /// <summary>
    /// Moves as a forced cutscene move. Sliding pretends a forward move so the virtual waypoint
    /// links forward, while the direction -1 leaves its links empty.
    /// </summary>
    public void MoveToByCutscene(WayPoint destWP, bool bSlide)
    {
        if (bSlide)
        {
            iMoveCoverDirection = 0;
        }
        else
        {
            iMoveCoverDirection = -1;
        }

        MoveTo(destWP);
        bMoveByForce = true;
        bLockInput = true;
    }

    public void SetObstacleAvoidance(UnityEngine.AI.ObstacleAvoidanceType type)
    {
        naviAgent.obstacleAvoidanceType = type;
    }

    /// <summary>
    /// Sets hand side, stance and cover pose from the current waypoint. A left cover flips the
    /// hands. A standing cover uses pose 0 at the side and 1 at the centre, and a sitting cover
    /// uses 3 at the centre or a random 0 to 2 at the side.
    /// </summary>
    public override void SetCoverType()
    {
        int coverDirStyle = 0; //0	~2
        int standType = 0; //0~1
        int coverType = 0; //0~3

        bool bMidLevelCoverPoint = false;

        if (waypointCurrent == null) return;

        switch (waypointCurrent.coverDirection)
        {
            case EWayPointCoverDirectionStyle.Right:
                bHandFlip = false;
                coverDirStyle = 0;
                break;
            case EWayPointCoverDirectionStyle.Left:
                bHandFlip = true;
                coverDirStyle = 1;
                break;
            case EWayPointCoverDirectionStyle.Center:
                bHandFlip = false;
                coverDirStyle = 0;
                bMidLevelCoverPoint = true;
                break;
        }

        switch (waypointCurrent.coverStyle)
        {
            case EWayPointCoverStyle.sit:
                standType = 0;
                if (bMidLevelCoverPoint)
                {
                    coverType = 3;
                }
                else
                { 
                    coverType = UnityEngine.Random.Range(0, 3);
                }
                break;
            case EWayPointCoverStyle.stand:
                standType = 1;
                if (bMidLevelCoverPoint)
                {
                    coverType = 1;
                }
                else
                {
                    coverType = 0;
                }
                break;
        }

        Animator.SetFloat("HandType", (float)coverDirStyle);
        Animator.SetFloat("StandType", (float)standType);
        Animator.SetFloat("CoverType", (float)coverType);
        SetWeaponHandType();
    }

    /// <summary>
    /// Stops the move and picks the death pose. With the ragdoll, 50 of 100 random values give the
    /// alternate pose. Without it, 34 of 100 do (every multiple of 3 from 0 to 99). It then freezes
    /// the actor and hides indicators.
    /// </summary>
    public override void SetPlayerDeadType()
    {
        if (eMovingState == EMovingState.MoveWayPoint && naviAgent != null && naviAgent.enabled)
        {
            naviAgent.Stop();
        }

        float deadPose = 0;
        int ran = UnityEngine.Random.Range(0, 100);
        if (bPlayerRagdollEnable)
        {
            if (ran % 2 == 0)
            {
                deadPose = 0.99f;
            }
        }
        else
        {
            if (ran % 3 == 0)
            {
                deadPose = 0.99f;
            }
        }

        Animator.SetFloat("DeadType", deadPose);

        bResurrectEnable = false;
        StopAnimatorTransition(true);

        if (IsMyPlayerActor())
        {
            if (waypointCurrent != null)
            {
                waypointCurrent.CallDrawIndigatorOnOffToLink(false, pvp_CheckTeamID_UseWaypoint);
            }
            bIndigatorCheck = false;
        }

        if (Animator != null)
        {
            if (iFireAnimLayerIndex != -1)
            {
                Animator.SetLayerWeight(iFireAnimLayerIndex, 0f);
            }

            if (iDamageAnimLayerIndex != -1)
            {
                Animator.SetLayerWeight(iDamageAnimLayerIndex, 0f);
            }
        }

        if (bPlayerRagdollEnable)
        {
            playerRagdollComp.DeadOccur();
        }

        bFastBackRotation = false;
    }

    /// <summary>
    /// Stops the agent if enabled, drops hand flip, IK and the upper blend, stops firing and clears
    /// every action flag, then forces the Idle action state without running any exit handlers.
    /// </summary>
    public void ClearAnimatorTransition()
    {
        if (naviAgent.enabled)
        {
            naviAgent.Stop();
            naviAgent.ResetPath();
        }

        bHandFlip = false;
        SetIKEnable(false);
        UpperAnimBlend(false);

        Animator.SetFloat("HandType", 0f);
        SetWeaponHandType();

        if (currentWeapon != null)
        {
            currentWeapon.StopFire();
        }

        SubClearAnimatorTransition();

        eActionState = EActionState.Idle;
    }

    public void SubClearAnimatorTransition()
    {
        Animator.SetBool("Cover", false);
        Animator.SetBool("Run", false);
        Animator.SetBool("Reload", false);
        Animator.SetBool("ChangeWeapon", false);
        Animator.SetBool("Fire", false);
        Animator.SetBool("Shot", false);
        Animator.SetBool("ShotSniper", false);
        Animator.SetBool("Throw", false);
        Animator.SetBool("Skillbomb", false);
        Animator.SetBool("SkillGrenade", false);
        Animator.SetBool("JumpRun", false);
        Animator.ResetTrigger("Bomb_Uninstall");
        Animator.ResetTrigger("Bomb_Install");
        Animator.ResetTrigger("Bomb_Cancel");
    }

    /// <summary>
    /// Freezes the actor for death: it stops the agent, locks input, ends per-tick action updates
    /// and stops firing. It then starts the one-second flag clean-up that gates resurrection.
    /// </summary>
    public void StopAnimatorTransition(bool ikDisable)
    {
        if (naviAgent.enabled)
        {
            naviAgent.Stop();
        }
        bLockInput = true;
        bHandFlip = false;
        bEnd = true;
        if (currentWeapon != null)
        {
            currentWeapon.InFireState = false;
        }

        if (ikDisable)
        {
            SetIKEnable(false);
        }

        UpperAnimBlend(false);
        Animator.SetFloat("HandType", 0f);
        SetWeaponHandType();

        if (currentWeapon != null)
        {
            currentWeapon.StopFire();
        }

        StartCoroutine(CheckAnimatorFlag());
    }

    /// <summary>
    /// Clears one set animator flag per frame for just over one second, then allows resurrection.
    /// </summary>
    IEnumerator CheckAnimatorFlag()
    {
        float incTime = 0f;
        while (true)
        {
            if (incTime > 1.0f)
            {
                bResurrectEnable = true;
                yield break;
            }

            SubCheckAnimatorFlag();
            incTime += Time.deltaTime;
            yield return null;
        }
    }

    bool SubCheckAnimatorFlag()
    {
        if (Animator.GetBool("Cover"))
        {
            Animator.SetBool("Cover", false);
            return false;
        }

        if (Animator.GetBool("Run"))
        {
            Animator.SetBool("Run", false);
            return false;
        }

        if (Animator.GetBool("Reload"))
        {
            Animator.SetBool("Reload", false);
            return false;
        }

        if (Animator.GetBool("ChangeWeapon"))
        {
            Animator.SetBool("ChangeWeapon", false);
            return false;
        }

        if (Animator.GetBool("Fire"))
        {
            Animator.SetBool("Fire", false);
            return false;
        }

        if (Animator.GetBool("Shot"))
        {
            Animator.SetBool("Shot", false);
            return false;
        }

        if (Animator.GetBool("ShotSniper"))
        {
            Animator.SetBool("ShotSniper", false);
            return false;
        }

        if (Animator.GetBool("Throw"))
        {
            Animator.SetBool("Throw", false);
            return false;
        }

        if (Animator.GetBool("Skillbomb"))
        {
            Animator.SetBool("Skillbomb", false);
            return false;
        }

        if (Animator.GetBool("SkillGrenade"))
        {
            Animator.SetBool("SkillGrenade", false);
            return false;
        }

        if (Animator.GetBool("JumpRun"))
        {
            Animator.SetBool("JumpRun", false);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Without aiming, the weapon refills instantly. Otherwise, if the weapon allows auto reload,
    /// it asks the state machine for Reload and returns true even if the state did not change.
    /// </summary>
    bool AutoReload()
    {
        if (bDisableAim)
        {
            ReloadImmediately();
            return true;
        }

        if (currentWeapon.IsEnableAutoReload())
        {
            EventActionProcess(eActionState, "Check_Reload");
            if (eActionState == EActionState.Reload)
            {
                if (currentWeapon.bMyWeapon)
                {
                    currentWeapon.Play2DSoundSF("reload");
                }
                else
                {
                    currentWeapon.PlaySoundSF("reload");
                }
            }
            return true;
        }

        return false;
    }

    public void Reload()
    {
        EventActionProcess(eActionState, "Check_Reload");
    }

    public void PlayerSkillExit()
    {
        if (IsMyPlayerActor())
        {
            if (waypointCurrent != null)
            {
                waypointCurrent.CallDrawIndigatorOnOffToLink(true, pvp_CheckTeamID_UseWaypoint);
            }
            bIndigatorCheck = true;
        }
    }

    /// <summary>
    /// Finds which link the view points at around the current waypoint, or the move target while
    /// the local player is moving. The indicators and move buttons are redrawn only when that link
    /// changes.
    /// </summary>
    public void GetWaypointInformationByViewDir(Vector3 viewDir)
    {
        if (!bDrawIndigatorMode || !bIndigatorCheck)
            return;

        EWayPointLinkDir newBaseWayPoint = EWayPointLinkDir.None;
        WayPoint setWayPoint = waypointCurrent;

        // 캐릭터가 Waypoint 이동중일 경우 이동 중인 waypoint에 화살표 표시를 하도록 수정
        if (IsMyPlayerActor() && eMovingState == EMovingState.MoveWayPoint)
        {
            setWayPoint = waypointTo;
        }

        Vector3 forwardDir = setWayPoint.forward;

        newBaseWayPoint = setWayPoint.GetBaseWayPoint(viewDir, forwardDir);

        if (baseWaypoint != newBaseWayPoint)
        {
            baseWaypoint = newBaseWayPoint;
            if (IsMyPlayerActor())
            {
                setWayPoint.SetColorIndigatorToLink(baseWaypoint);
                setWayPoint.CallDrawIndigatorOnOffToLink(true, pvp_CheckTeamID_UseWaypoint);
                MoveGUICheck();
            }
        }
    }

    /// <summary>
    /// Flips hand side for standing side covers when facing inversely: a right cover flipped uses
    /// the left hand and a left cover flipped uses the right. Sitting and centre covers keep their
    /// side.
    /// </summary>
    void SetCoverTypeByInverse(bool inverse)
    {
        int coverDirStyle = 0; //0	~2
        if (waypointCurrent.coverStyle != EWayPointCoverStyle.stand ||
            waypointCurrent.coverDirection == EWayPointCoverDirectionStyle.Center)
            return;

        switch (waypointCurrent.coverDirection)
        {
            case EWayPointCoverDirectionStyle.Right:
            {
                if (inverse)
                {
                    bHandFlip = true;
                    coverDirStyle = 1;
                }
                else
                {
                    bHandFlip = false;
                    coverDirStyle = 0;
                }
            }
                break;
            case EWayPointCoverDirectionStyle.Left:
            {
                if (inverse)
                {
                    bHandFlip = false;
                    coverDirStyle = 0;
                }
                else
                {
                    bHandFlip = true;
                    coverDirStyle = 1;
                }
            }
                break;
        }

        Animator.SetFloat("HandType", (float)coverDirStyle);
        SetWeaponHandType();
    }


    /// <summary>
    /// Outline settings per graphic quality. Index 1 is used at Ultra or above and index 0
    /// otherwise, so the array needs at least two entries.
    /// </summary>
    [System.Serializable]
    public struct s_OutlineInfo
    {
        public Shader outLineShader;
        public Color color;
        public float thickness;

        public Color bodyarmorcolor;
        public float bodyarmorthickness;

        public Shader backUp;
    };

    public s_OutlineInfo[] outLineInfo;

    /// <summary>
    /// Swaps the first skin material's shader for the outline shader and keeps the old shader to
    /// restore when turned off. A missing outline shader leaves the material unchanged.
    /// </summary>
    public void SetOutlineShader(bool bFlag)
    {
        if (skinRenderer.Length == 0)
            return;

        if (skinRenderer[0] == null)
            return;

        int i = 0;
        if (Core.Singleton.Get<Option>().GraphicQuality >= GraphicQuality.Ultra)
        {
            i = 1;
        }

        if (bFlag)
        {
            if (outLineInfo[i].outLineShader == null) return;
            outLineInfo[i].backUp = skinRenderer[0].materials[0].shader;
            skinRenderer[0].materials[0].shader = outLineInfo[i].outLineShader;
            skinRenderer[0].materials[0].SetColor("_OutlineColor", outLineInfo[i].color);
            skinRenderer[0].materials[0].SetFloat("_OutlineSize", outLineInfo[i].thickness);
        }
        else
        {
            skinRenderer[0].materials[0].shader = outLineInfo[i].backUp;
        }
    }

    public void SetOutlineBodyArmorShader(bool bFlag)
    {
        if (skinRenderer.Length == 0)
            return;

        if (skinRenderer[0] == null)
            return;

        int i = 0;
        if (Core.Singleton.Get<Option>().GraphicQuality >= GraphicQuality.Ultra)
        {
            i = 1;
        }

        if (bFlag)
        {
            if (outLineInfo[i].outLineShader == null) return;
            outLineInfo[i].backUp = skinRenderer[0].materials[0].shader;
            skinRenderer[0].materials[0].shader = outLineInfo[i].outLineShader;
            skinRenderer[0].materials[0].SetColor("_BodyArmorColor", outLineInfo[i].bodyarmorcolor);
            skinRenderer[0].materials[0].SetFloat("_BodyArmorSize", outLineInfo[i].bodyarmorthickness);
        }
        else
        {
            if (outLineInfo[i].backUp != null)
            {
                skinRenderer[0].materials[0].shader = outLineInfo[i].backUp;
            }
        }
    }

    /// <summary>
    /// Outlines a remote team-mate, using the collision flag in the dev engine or team play
    /// otherwise.
    /// </summary>
    void SetOutLinePlayerTeamCharacter()
    {
        if (IsMyPlayerActor())
            return;

        var player = Core.Singleton.Get<GameRegistry>().MyPlayer;
        if (null == player)
            return;

        if (Util.IsGameEngineDev())
        {
            if (bConflictBetweenCharacter && TeamID == player.TeamID)
            {
                SetOutlineShader(true);
            }
        }
        else if (Util.IsTeamPlay() && TeamID == player.TeamID)
        {
            SetOutlineShader(true);
        }
    }

    /// <summary>
    /// One in three calls plays an idle variant, then blocks further variants for 10 seconds.
    /// </summary>
    void IdleOccur()
    {
        if (bDisableIdle)
            return;

        int optionRan = UnityEngine.Random.Range(0, 3);
        if (optionRan == 0)
        {
            Animator.SetTrigger("Idle");
            bDisableIdle = true;
            StartCoroutine(IdleCoolTime());
        }
    }

    IEnumerator IdleCoolTime()
    {
        yield return new WaitForSeconds(10.0f);
        bDisableIdle = false;
    }

    /// <summary>
    /// Adds the gun skill of each weapon in the inventory at the weapon's level. Entries with no
    /// weapon or skill data are skipped, and AI player actors get none.
    /// </summary>
    public override void AddGunSkills(WeaponInven[] weaponInven)
    {
        if (IsAIPlayerActor())
        {
            return;
        }

        for (int i = 0; i < weaponInven.Length; i++)
        {
            dfWeaponInfo weaponItem = Util.ItemCodeToFactoryItem<dfWeaponInfo>(weaponInven[i].itemcode);
            if (weaponItem == null) continue;
            var skillItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(weaponItem.gunSkillInfo.skillFactoryIndex);
            if (skillItem == null) continue;
            skillManager.AddSkill(skillItem, true, weaponInven[i].level);
        }
    }

    public void OnEscape()
    {
        StartCoroutine(_OnEscape());
    }

    /// <summary>
    /// Takes the actor out of play: it marks it escaped so IsDead is true, drops input, control and
    /// physics, clears movement and animator flags and sets health to -1000. After 3 seconds it
    /// moves it far away and deactivates it.
    /// </summary>
    IEnumerator _OnEscape()
    {
        Vector3 INVALID_POS = new Vector3(-100, -100, -100);

        IsEscaped = true;
        userSlotType = UserSlotType.AI_Player;
        GameInput = null;

        if (Controller != null)
        {
            Controller.enabled = false;
            Controller = null;
        }

        if (physComp != null)
        {
            physComp.enabled = false;
            physComp = null;
        }

        if (naviAgent != null)
        {
            naviAgent.Stop();
        }

        wayPointListOnMove.Clear();
        StopCoroutine(MovingWayPoint());
        ClearAnimatorTransition();
        fHealth_s = -1000f;

        yield return new WaitForSeconds(3f);

        if (naviAgent != null)
        {
            naviAgent.Warp(INVALID_POS);
            naviAgent.enabled = false;
            naviAgent = null;
        }

        transform.position = INVALID_POS;

        if (Animator != null)
        {
            Animator.enabled = false;
            Animator = null;
        }
        gameObject.SetActive(false);
    }

    public void SetAICharacter_FireDeleayTime(float minTime, float maxTime)
    {
        AI_SnipeFireDelayMinTime = minTime;
        AI_SnipeFireDelayMaxTime = maxTime;
    }
    
    public void ChangeActionStateByForceCutscene()
    {
        _ExitActionState(eActionState);
        _EnterActionState(EActionState.Idle);
    }

    /// <summary>
    /// Re-reads the stored player start and teleports the actor there with the start's rotation,
    /// optionally announcing it. A dead coop actor will respawn at a player start next time.
    /// </summary>
    public void SetNewPlayerStartInformation(bool bSend = false) //handling playerstart 
    {
        if (plrStart == null)
        {
            return;
        }

        plrStart.SetChildInfomation();
        if (naviAgent != null) {
            bool bBackupNavi = naviAgent.enabled;
            naviAgent.enabled = true;
            naviAgent.Stop();
            naviAgent.ResetPath();
            naviAgent.Warp(plrStart.transform.position);
            this.gameObject.transform.localRotation = plrStart.transform.localRotation;
            naviAgent.enabled = bBackupNavi;
        }

        if (bSend)
        {
            SendSetPlayerStartInformation();
        }

        if (IsDead() && Util.IsCoopModePlay())
        {
            bChangeLine = true;
        }
    }
    
    /// <summary>
    /// Packet: actor id, then SET_PLAYERSTART, with no further payload.
    /// </summary>
    void SendSetPlayerStartInformation()
    {
        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write((uint)iActorID);
        packet.Write((ushort)P2PItemCode.SET_PLAYERSTART);
        gameNet.TCP.SendPacket(Assets.Scripts.Cores.Networks.PacketType.Game);
    }

    public override bool IsFriendActor()
    {
        return userSlotType == UserSlotType.Friend;
    }

    /// <summary>
    /// Shows or hides the local player's destination marker and starts or stops its particles.
    /// </summary>
    public void SetShowTargetWaypoint(bool bShow)
    {
        if (!IsMyPlayerActor()) return;
        if (targetWaypointPrefab != null)
        {
            targetWaypointPrefab.SetActive(bShow);
            if (bShow)
            {
                targetWaypointPrefab.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                targetWaypointPrefab.GetComponent<ParticleSystem>().Stop();
            }
        }
    }

    public void SetTargetWaypoint(Vector3 endPosition)
    {
        if (!IsMyPlayerActor()) return;
        if (targetWaypointPrefab != null)
        {
            targetWaypointPrefab.transform.position = endPosition;
        }
    }

    bool CheckEnableInAdvanceMove(WayPoint destWP)
    {
        float distance = Vector3.Distance(destWP.position, position);
        if (distance >= 30.0f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Turns the view 180 degrees at 720 degrees per second, about 0.25 seconds, in a random
    /// direction. Each frame it applies only the change since the last frame. It ends at 180
    /// degrees or when another call clears the flag.
    /// </summary>
    IEnumerator FastBackRotation()
    {
        bFastBackRotation = true;
        float startTime = Time.time;

        float xrotInc = 0f;
        float fracXrot = 0f;
        float fastBackRotationSpeed = 720f;

        int ran = UnityEngine.Random.Range(0, 100);
        bool bReverse = false;
        if (ran % 2 == 0) bReverse = true;

        while (true)
        {
            float distCovered = (Time.time - startTime) * fastBackRotationSpeed;
            float fracJourney = distCovered / 180.0f;
            fracJourney = Mathf.Lerp(0f, 180f, fracJourney);
            fracXrot = fracJourney - xrotInc;
            xrotInc = fracJourney;
            if (bReverse) fracXrot *= -1.0f;
            RotateAxis(0f, fracXrot);
            InverseWayPointRoutine(GetViewDirection());
            if (xrotInc >= 180f || bFastBackRotation == false)
            {
                bFastBackRotation = false;
                yield break;
            }
            yield return null;
        }
    }
}
