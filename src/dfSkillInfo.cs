/*
 * Defines a skill that is both authored data and the live state of one owner's use of it:
 * cooldown, charges, target tracking, action sequence and spawned effects. InitSkill binds the
 * owner and prepares actions, animation hashes, initial cooldown, cover-node waypoints and sounds.
 * CheckSkillUsable gates a cast and fills SkillParam, which EnterSkill consumes along with a
 * charge before it starts animation, target and effects. UpdateSkill is then called per frame
 * until it returns Complete, and ExitSkill starts the cooldown and undoes what EnterSkill changed
 * on the owner. Animation events reach OnAnimEvent, which spawns tagged effects, toggles weapons
 * and can arm a delayed exit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Cores;
using Assets.Scripts.Effect;

/// <summary>
/// Public fields without NonSerialized are serialized configuration; NonSerialized and private
/// fields carry runtime state written by InitSkill, EnterSkill and the per-frame update calls.
/// </summary>
[System.Serializable]
public class dfSkillInfo : dfFactoryItemBase
{
    /// <summary>
    /// Selects how CheckSkillUsable fills SkillParam, how EnterSkill reads it, and how
    /// SetTargetPosition and UpdateTargetPosition place SkillTargetPosition.
    /// </summary>
    [System.Serializable]
    public enum ESkillTargetType
    {
        TargetActor,
        TargetPosition,
        OwnerRelative,
        OwnerDirection,
        WeaponDirection,
        TargetTeam,
        TargetMaster,
        TargetCoverNode,
        TargetCoverNodeAll,
        TargetCoverNodeSpecial,
    }

    public dfSkillInfo(bool serializefield=true)
    {

    }

    public string SkillName;
    public string AddBundleName;
    /// <summary>
    /// Used as the reach limit in IsSkillReachable and CheckSkillUsable, and as the distance along
    /// the aim direction for OwnerDirection and WeaponDirection targets.
    /// </summary>
    public float SkillMaxRange = 1000.0f;
    /// <summary>
    /// Read only by IsSkillReachable, where the range check is inclusive at both ends.
    /// </summary>
    public float SkillMinRange;
    /// <summary>
    /// Loaded into the remaining cooldown by StartInitCoolTime at InitSkill, so a skill can start
    /// out locked.
    /// </summary>
    public float SkillInitialCoolTime;
    /// <summary>
    /// Base cooldown; the effective CoolTime adds the SkillCoolTime ability bonus from
    /// AbilityValue.
    /// </summary>
    public float SkillCooltime;
    public EActiveCondition SkillActiveCondition;
    public int SkillActiveValue;
    /// <summary>
    /// UpdateSkill completes once fStateTime exceeds this and it is above zero; zero or less
    /// disables the time limit. InitSkill raises it to the summed action durations unless
    /// ExitSkillByEvent is set.
    /// </summary>
    public float SkillDuration = 1.0f;
    /// <summary>
    /// -1 means unlimited: isUsableCount ignores charges, and EnterSkill still decrements
    /// remainUseCount below zero, which keeps the charge report to SFManager from firing.
    /// </summary>
    public int SkillMaxUsingCount = -1;
    /// <summary>
    /// Regular charges left, reset to SkillMaxUsingCount by InitSkill and SetUsingCount.
    /// </summary>
    private int remainUseCount;
    /// <summary>
    /// Extra charges added through AddUsingCount; EnterSkill spends these before regular charges.
    /// </summary>
    private int remainUseCountEx;
    public float SkillMoveSpeed = -1.0f;
    public int UsableCount { get { return remainUseCount; } }
    public int UsableCountEx { get { return remainUseCountEx; } }
    /// <summary>
    /// A skill is usable only when enabled, not cooling down and holding a charge (or unlimited).
    /// </summary>
    public bool isUsable
    {
        get
        {
            if (!SkillEnabled)
                return false;
            if (IsCoolTime())
                return false;
            return isUsableCount;
        }
    }
    public bool isUsableCount
    {
        get
        {
            // Both pools count together: with max 3, remainUseCount 0 and remainUseCountEx 1 the
            // total is 1, so the skill is still usable.
            if (SkillMaxUsingCount != -1 && (remainUseCount + remainUseCountEx) <= 0)
                return false;
            return true;
        }
    }
    /// <summary>
    /// When true, StartAnimation skips starting the action or animator states but still plays the
    /// auto-start sound; InitSkill resets it to false.
    /// </summary>
    [HideInInspector]
    public bool bSkipAnimation { get; set; }
    /// <summary>
    /// Of these modes, only TraceOnceOnStart is read in this class, by EnterSkill.
    /// </summary>
    public enum ETargetTraceType
    {
        TraceOnce,
        Tracecontinuous,
        TracecontinuousRandom,
        TraceOnceOnStart,
    }
    public ESkillTargetType eTargetType;
    public ETargetTraceType eTraceType = ETargetTraceType.Tracecontinuous;
    /// <summary>
    /// Units per second that SkillTargetPosition moves toward skillTargetDest; at 5 and a 0.1 s
    /// frame it moves at most 0.5 units.
    /// </summary>
    public float TargetTraceSpeed = 5.0f;
    /// <summary>
    /// The smoothed target point; skillTargetDest is where it is heading, and UpdateTargetPosition
    /// closes the gap between them.
    /// </summary>
    [System.NonSerialized]
    public Vector3 SkillTargetPosition = Vector3.zero;
    private Vector3 skillTargetDest = Vector3.zero;
    /// <summary>
    /// Set by EnterSkill; when false, UpdateSkill stops calling UpdateTargetPosition, freezing the
    /// target at its entry value.
    /// </summary>
    [System.NonSerialized]
    public bool bUpdateTargetPosition = true;
    /// <summary>
    /// Filters wpList to PlayerUse waypoints in InitSkill and is passed to the owner's cover-node
    /// query in SetTargetPosition.
    /// </summary>
    public bool onlyPlayerUseCovernode = false;
    /// <summary>
    /// Offset in the owner's local space, rotated by the owner's rotation for OwnerRelative
    /// targets.
    /// </summary>
    public Vector3 PositionOffset;
    [System.NonSerialized]
    public GameActor SkillTargetActor;

    public string currentActionName { get { return currentAction != null ? currentAction.ActionName : "none"; } }
    public string previousActionName { get { return previousAction != null ? previousAction.ActionName : "none"; } }

    /// <summary>
    /// Seconds since EnterSkill, advanced by UpdateSkill; Stop sets it to float.MaxValue to force
    /// completion.
    /// </summary>
    [System.NonSerialized]
    public float fStateTime;

    [Serializable]
    public class SkillAnimElement
    {
        public string AnimatorState;
        public int LayerIndex;

        /// <summary>
        /// -1 marks "no hash", and StartAnim skips such entries; Init fills it from AnimatorState.
        /// The copy constructor leaves it at -1, so copies need Init before playing.
        /// </summary>
        [System.NonSerialized]
        public int CachedAnimStateHash = -1;

        public SkillAnimElement() { }
        /// <summary>
        /// Copies only the authored fields; the cached hash is not carried over.
        /// </summary>
        public SkillAnimElement(SkillAnimElement other)
        {
            AnimatorState = other.AnimatorState;
            LayerIndex = other.LayerIndex;
        }
    }

    [Serializable]
    public class SkillAnimFlag
    {
        public string FlagName;
        public bool value;

        public SkillAnimFlag() { }
        public SkillAnimFlag(SkillAnimFlag other)
        {
            FlagName = other.FlagName;
            value = other.value;
        }
    }

    [Serializable]
    public class SkillAnim
    {
        public SkillAnimElement[] animArray;
        public SkillAnimFlag[] AnimFlags;
        /// <summary>
        /// Transition duration passed to Animator.CrossFade for every entry in animArray.
        /// </summary>
        public float fadeTime = 0.1f;

        public SkillAnim() { }

        /// <summary>
        /// Array.Clone is shallow, so the new arrays share their element objects with other; a
        /// later Init on either side writes hashes into those shared elements.
        /// </summary>
        public void CopyFrom(SkillAnim other)
        {
            fadeTime = other.fadeTime;
            animArray = other.animArray != null ? (SkillAnimElement[])other.animArray.Clone() : null;
            AnimFlags = other.AnimFlags != null ? (SkillAnimFlag[])other.AnimFlags.Clone() : null;
        }

        /// <summary>
        /// Converts each non-empty state name to an Animator hash once so StartAnim does not hash
        /// strings per cast; entries with an empty name keep -1.
        /// </summary>
        public void Init()
        {
            if (animArray != null)
            {
                for (int i = 0; i < animArray.Length; i++)
                {
                    if (animArray[i].AnimatorState != string.Empty)
                        animArray[i].CachedAnimStateHash = Animator.StringToHash(animArray[i].AnimatorState);
                }
            }
        }
        /// <summary>
        /// True when either the state array or the flag array has at least one entry.
        /// </summary>
        public bool hasAnim
        {
            get
            {
                bool arrayflag = animArray != null ? animArray.Length > 0 : false;
                bool flagsflag = AnimFlags != null ? AnimFlags.Length > 0 : false;
                return arrayflag || flagsflag;
            }
        }

        /// <summary>
        /// Cross-fades every state whose hash was cached by Init, each on its own layer, then
        /// applies each bool flag. animArray must be non-null here; AnimFlags may be null.
        /// </summary>
        public void StartAnim(Animator animcomp)
        {
            for (int i = 0; i < animArray.Length; i++)
            {
                if (animArray[i].CachedAnimStateHash != -1)
                {
                    animcomp.CrossFade(animArray[i].CachedAnimStateHash, fadeTime, animArray[i].LayerIndex);
                }
            }
            if (AnimFlags != null)
            {
                for (int i = 0; i < AnimFlags.Length; i++)
                {
                    animcomp.SetBool(AnimFlags[i].FlagName, AnimFlags[i].value);
                }
            }
        }
    }

    /// <summary>
    /// Set by InitSkill; EnterSkill, ExitSkill and the targeting methods dereference it.
    /// </summary>
    [System.NonSerialized]
    public GameCharacter ownerCharacter;
    /// <summary>
    /// Played by StartAnimation only when the skill does not run an action sequence.
    /// </summary>
    public SkillAnim SkillAnimInfo = new SkillAnim();
    /// <summary>
    /// Played in ExitSkill unless the owner is dead.
    /// </summary>
    public SkillAnim SkillEndAnimInfo = new SkillAnim();
    /// <summary>
    /// Spawned by SkillSpawnEffect either at EnterSkill when autoStartEnter is set, or when an
    /// animation event equals EventTag; locationType selects the placement branch.
    /// </summary>
    [System.Serializable]
    public class SkillEffect
    {
        public string EventTag;
        public bool autoStartEnter;
        public EffectLocationType locationType = EffectLocationType.BoneAttach;
        public GameObject EffectPrefab;
        public string AttachBoneName;
        public Space OffsetSpace;
        public Vector3 OffsetPosition;
        /// <summary>
        /// Used as a quaternion for OffsetFromCharacter, but BoneAttach and Ground read only its x,
        /// y and z as Euler angles in degrees.
        /// </summary>
        public Quaternion OffsetRotation;
        /// <summary>
        /// Applied only when all three components are above zero; any zero or negative component
        /// leaves the prefab's scale alone.
        /// </summary>
        public Vector3 scale;

        public eUpdateType HjEffectUpdatePos;
        public eUpdateType HjEffectUpdateRot;
        public bool        HjEffectGroundPos;

        [System.Serializable]
        public enum EffectLocationType
        {
            OffsetFromCharacter,
            BoneAttach,
            BoneLocation,
            Ground,
            BoneAttachNoRotate,
            AttachCharCenterGround,
            HjEffect
        }
    }

    /// <summary>
    /// Runs the SkillActions sequence instead of SkillAnimInfo; InitSkill turns it off when
    /// SkillActions is null or empty.
    /// </summary>
    public bool bUseSkillAction;
    /// <summary>
    /// When set, UpdateSkill completes as soon as the last action completes instead of waiting for
    /// SkillDuration or an exit event.
    /// </summary>
    public bool bEndSkillAllActionEnd;
    /// <summary>
    /// Resolved to startActionIndex in InitSkill; a name not found falls back to index 0.
    /// </summary>
    public string startActionName;
    [System.NonSerialized]
    private int startActionIndex = -1;
    public ActionInSkill[] SkillActions;
    [System.NonSerialized]
    public ActionInSkill currentAction;
    [System.NonSerialized]
    private ActionInSkill previousAction;
    public SkillEffect[] EffectInfos;
    public SkillSoundList[] skillSoundList;

    /// <summary>
    /// Every object SkillSpawnEffect creates; ExitSkill destroys them and clears the list.
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> spawnedEffects = new List<GameObject>();

    public GameObject WarningEffectPrefab;
    [Serializable]
    public class WeaponHideInfo
    {
        public EWeaponSlot slot;
        public bool Hide;
    }
    public WeaponHideInfo[] weaponHide;

    [Serializable]
    public class WeaponHideEvent
    {
        public string eventName;
        public EWeaponSlot slot;
        public bool Hide;
    }
    public WeaponHideEvent[] weaponHideEvents;

    /// <summary>
    /// Source of the AI weight returned by CaclSkillInvokeWeight.
    /// </summary>
    public SkillInvoke Invoke = new SkillInvoke();
    public bool RealExitSkillBySkillDuration;
    /// <summary>
    /// When set, an "ExitSkill" animation event starts a timer that ends the skill after
    /// ExitTimeByEvent seconds, and InitSkill stops stretching SkillDuration to the action total.
    /// </summary>
    public bool ExitSkillByEvent;
    public float ExitTimeByEvent = 1.0f;
    [System.NonSerialized]
    public EInputCommand inputCommand = EInputCommand.None;
    [System.NonSerialized]
    private bool bEnabled = true;
    private bool bExit;
    private float exitStartTime;
    public bool bAfterSkillAddDamage;
    public float afterSkillDamageTime;
    /// <summary>
    /// Puts the owner in god mode from EnterSkill until ExitSkill.
    /// </summary>
    public bool bGod = false;
    /// <summary>
    /// Key the UI uses for this skill's cooldown display in StartCoolTime.
    /// </summary>
    private long _skillISN = -1;
    /// <summary>
    /// When set, ExitSkill clears it and calls PlayerSkillExit, which requires the owner to be a
    /// CharacterHuman.
    /// </summary>
    [System.NonSerialized]
    public bool bPlayerSkill;
    /// <summary>
    /// Indexed by ESkillAbilityType cast to int, so only type values 0 to 2 fit;
    /// ApplySkillAbilities sums into it, ClearSkillAbilityValue zeroes it, and CoolTime and
    /// SetupDamageInfo read it.
    /// </summary>
    [System.NonSerialized]
    public float[] AbilityValue = new float[3];
    [System.NonSerialized]
    public DamageInfoStruct DamageBuffer = new DamageInfoStruct();
    /// <summary>
    /// Added only to a positive Invoke weight in CaclSkillInvokeWeight.
    /// </summary>
    [System.NonSerialized]
    public float PotentialWeight;
    /// <summary>
    /// Reset to false on every EnterSkill and passed to the owner's cover-node query.
    /// </summary>
    [System.NonSerialized]
    public bool bTargetCoverNodeRandom = false;
    /// <summary>
    /// Filled in InitSkill for TargetCoverNodeAll and TargetCoverNodeSpecial skills, and searched
    /// by GetWaypointPosition, GetPlayerInfoWaypoint and GetSafeAreaWaypoint.
    /// </summary>
    [System.NonSerialized]
    public List<WayPoint> wpList = new List<WayPoint>();
    /// <summary>
    /// Set by GetPlayerInfoWaypoint when the local player's waypoint is in wpList;
    /// GetWaypointPosition skips it for special picks.
    /// </summary>
    [System.NonSerialized]
    public WayPoint playerWayPoint;
    //위치한 covernode 기준 스킬
    int searchWayPointInc;
    /// <summary>
    /// Only skills that implement ILoadProjectileInterface do anything here: each referenced
    /// projectile info is loaded, and indices the factory cannot resolve are skipped.
    /// </summary>
    public override void OnLoad()
    {
        ILoadProjectileInterface ilpi = this as ILoadProjectileInterface;
        if (ilpi != null)
        {
            var idx = ilpi.GetProjectileIndex();
            for (int i = 0; i < idx.Length; i++)
            {
                var info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfProjectileInfo>(idx[i]);
                if (info == null)
                    continue;
                info.OnLoad();
            }
        }
    }

    /// <summary>
    /// Gathers bundle names from referenced projectiles first, then adds AddBundleName when it is
    /// set; the set keeps each name once.
    /// </summary>
    public virtual void CollectBundleInfos(ref HashSet<string> infos)
    {
        ILoadProjectileInterface ilpi = this as ILoadProjectileInterface;
        if (ilpi != null)
        {
            var idx = ilpi.GetProjectileIndex();
            for (int i = 0; i < idx.Length; i++)
            {
                var info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfProjectileInfo>(idx[i]);
                if (info == null)
                    continue;
                info.CollectBundleInfos(ref infos);
            }
        }
        if (!string.IsNullOrEmpty(AddBundleName))
        {
            if (!infos.Contains(AddBundleName))
            {
                infos.Add(AddBundleName);
            }
        }
    }

    /// <summary>
    /// Must run before EnterSkill, since later calls dereference ownerCharacter and rely on the
    /// prepared actions, animation hashes, charges and waypoint list.
    /// </summary>
    public virtual void InitSkill(GameCharacter owner)
    {
        ownerCharacter = owner;
        if (this.bUseSkillAction)
        {
            float accumActionTime = 0.0f;
            // Re-derives the flag from the data so later code can index SkillActions whenever the
            // flag is on.
            this.bUseSkillAction = SkillActions != null && SkillActions.Length > 0;
            startActionIndex = Mathf.Max(GetActionIndex(startActionName),0);
            if (SkillActions != null && SkillActions.Length > 0)
            {
                for (int i = 0; i < SkillActions.Length; i++)
                {
                    // Each action caches its animator data from the owner's Animator; owner must
                    // be non-null here.
                    SkillActions[i].Init(owner.Animator);
                    accumActionTime += SkillActions[i].ActionDuration;
                }
            }

            // Example: SkillDuration 1.0 with actions of 0.5 and 0.8 seconds becomes 1.3, so the
            // time limit does not cut off the sequence.
            if (!ExitSkillByEvent)
            {
                // 스킬 전체 시간을 확인하고
                this.SkillDuration = Mathf.Max(this.SkillDuration, accumActionTime);
            }
        }
        // Charges reset to the configured maximum (-1 for unlimited), and extra charges are
        // discarded.
        this.remainUseCount = SkillMaxUsingCount;
        this.remainUseCountEx = 0;
        this.bSkipAnimation = false;

        if (this.SkillAnimInfo != null)
        {
            this.SkillAnimInfo.Init();
        }
        if (this.SkillEndAnimInfo != null)
        {
            this.SkillEndAnimInfo.Init();
        }
        StartInitCoolTime();
        {
            // Only whole-cover-node skills collect waypoints; every WayPoint found in the level is
            // added, or only PlayerUse ones when onlyPlayerUseCovernode is set.
            if (eTargetType == ESkillTargetType.TargetCoverNodeAll ||
                eTargetType == ESkillTargetType.TargetCoverNodeSpecial)
            {
                if (GameEngine.instance)
                {
                    GameInfo info = GameEngine.instance.currentGameinfo;
                    if(info)
                    {
                        GameObject[] skillTargetWayPoints = info.GetLevelInfo().FindWayPoint();

                        for (int i = 0; i < skillTargetWayPoints.Length; i++)
                        {
                            WayPoint wpPoint = skillTargetWayPoints[i].GetComponent<WayPoint>();
                            if(onlyPlayerUseCovernode)
                            {
                                if(wpPoint.PlayerUse)
                                    wpList.Add(wpPoint);
                            }
                            else 
                                wpList.Add(wpPoint);
                        }
                    }
                }
            }
        }
        if (ownerCharacter != null)
        {
            if (ownerCharacter.dfSkillSound != null && skillSoundList != null && skillSoundList.Length > 0)
            {
                for (int i = 0; i < skillSoundList.Length; i++)
                {
                    // Stamps each entry with iFactoryIndex, the same index StartAnimation and
                    // OnSkillSoundEvent pass when playing sounds.
                    skillSoundList[i].skillFactoryIndex = iFactoryIndex;
                }

                ownerCharacter.dfSkillSound.AddSkillSoundList(skillSoundList);
            }
        }
    }

    public virtual void ReFindBulletStart(GameCharacter owner)
    {
    }

    public bool IsCoolTime()
    {
        return fRemainCoolTime > 0.0f;
    }
    /// <summary>
    /// Remaining fraction of the cooldown: CoolTime 10 with 4 left gives 0.4. A CoolTime of zero or
    /// less returns 1, and a negative remainder clamps to 0.
    /// </summary>
    public float CooltimeRatio
    {
        get
        {
            if (CoolTime <= 0.0f)
                return 1.0f;
            return Mathf.Clamp01(fRemainCoolTime / CoolTime);
        }
    }

    /// <summary>
    /// The remaining time may go below zero; IsCoolTime treats any value at or below zero as ready.
    /// Example: 0.3 left, delta 0.5, scale 1 gives -0.2.
    /// </summary>
    public void UpdateCoolTime(float timeDelta, float timeScale = 1.0f)
    {
        fRemainCoolTime -= timeDelta * timeScale;
    }

    public void ResetCoolTime()
    {
        fRemainCoolTime = 0.0f;
    }

    /// <summary>
    /// Ratio scales the full cooldown (0.5 on a 10 s cooldown gives 5 s); the UI is told only when
    /// the owner is the local player.
    /// </summary>
    public void StartCoolTime(float ratio = 1.0f)
    {
        fRemainCoolTime = this.CoolTime * ratio;
        if (ownerCharacter != null && ownerCharacter.IsMyPlayerActor() && GameUI.instance != null)
        {
            GameUI.instance.StartSkillCooltime(SkillISN, fRemainCoolTime);
        }
    }

    /// <summary>
    ///  총 쿨타임
    /// </summary>
    public float CoolTime { get { return SkillCooltime + GetAbilityValue(SkillAbility.ESkillAbilityType.SkillCoolTime); } }

    /// <summary>
    /// Writes the remaining time directly, without scaling and without notifying the UI.
    /// </summary>
    public void SetCoolTime(float time)
    {
        fRemainCoolTime = time;
    }
    public void StartInitCoolTime()
    {
        fRemainCoolTime = SkillInitialCoolTime;
    }

    /// <summary>
    /// Sets both the maximum and the current regular charges; extra charges are left as they are.
    /// </summary>
    public void SetUsingCount(int count)
    {
        SkillMaxUsingCount = count;
        remainUseCount = SkillMaxUsingCount;
    }

    /// <summary>
    /// Adds to both pools without a cap, so counts can exceed SkillMaxUsingCount.
    /// </summary>
    public void AddUsingCount(int count, int countEx = 0)
    {
        remainUseCount += count;
        remainUseCountEx += countEx;
    }

    //스킬이 시전되기 직전에 들어온다.
    public virtual void EnterSkill(SkillParam param)
    {
        IsPlaying = true;
        currentAction = null;
        previousAction = null;
        fLastEnterTime = Time.time;
        bTargetCoverNodeRandom = false;

        StartAnimation();

        // An extra charge is moved into the regular pool before the decrement, so it is spent
        // first. Example: 0 regular and 2 extra end as 0 regular and 1 extra, reported with
        // bObtainExUse true.
        bool bObtainExUse = false;
        if (remainUseCountEx > 0)
        {
            remainUseCountEx--;
            remainUseCount++;
            bObtainExUse = true;
        }

        remainUseCount--;
        fStateTime = 0.0f;

        // Charges are reported only for the local player and only while non-negative, which
        // excludes unlimited skills whose count runs below zero.
        if (remainUseCount >= 0 && ownerCharacter.IsMyPlayerActor())
        {
            var sfManager = Core.Presenter.Get<SFManager>();
            sfManager.SkillCountProcess(this, remainUseCount, remainUseCountEx, bObtainExUse);
        }
        // Only a positive speed overrides movement; ExitSkill always calls RestoreMoveSpeed.
        if (this.SkillMoveSpeed > 0)
            this.ownerCharacter.ChangeMoveSpeed(this.SkillMoveSpeed);
        // Only these two types read the SkillParam that CheckSkillUsable filled; other types
        // derive their target in SetTargetPosition.
        switch (this.eTargetType)
        {
            case ESkillTargetType.TargetActor:
                this.SkillTargetActor = param.actorVar1;
                break;
            case ESkillTargetType.TargetPosition:
                this.SkillTargetPosition = param.vectorVar[0];
                break;
        }

        SetTargetPosition();
        // With TraceOnceOnStart on an actor target, the position taken at entry is kept for the
        // whole skill; every other combination is re-tracked each frame.
        if (this.eTraceType == ETargetTraceType.TraceOnceOnStart && this.eTargetType == ESkillTargetType.TargetActor)
        {
            bUpdateTargetPosition = false;
        }
        else
        {
            bUpdateTargetPosition = true;
        }
        if (weaponHide != null)
        {
            for (int i = 0; i < weaponHide.Length; i++)
            {
                ownerCharacter.HideWeapon(weaponHide[i].slot, weaponHide[i].Hide);
            }
        }
        if (this.bGod)
            ownerCharacter.bGodMode = true;
        this.bExit = false;

        // Cleared here and set again in ExitSkill, bracketing the skill's run for the controller.
        if (ownerCharacter.Controller != null)
            ownerCharacter.Controller.bExitSkillOccur = false;

        // Records which listed waypoint the local player occupies so special waypoint picks can
        // avoid it.
        if (eTargetType == ESkillTargetType.TargetCoverNodeAll ||
            eTargetType == ESkillTargetType.TargetCoverNodeSpecial)
        {
            GetPlayerInfoWaypoint();
        }

        // Only effects with a prefab and autoStartEnter spawn now; the rest wait for their
        // animation event tag.
        if(EffectInfos != null)
        {
            for ( int i=0; i< EffectInfos.Length; i++ )
            {
                if( EffectInfos[i].EffectPrefab != null && EffectInfos[i].autoStartEnter)
                {
                    SkillSpawnEffect(EffectInfos[i]);
                }
            }
        }
    }

    /// <summary>
    /// True from EnterSkill until the end of ExitSkill.
    /// </summary>
    public bool IsPlaying
    {
        get; set;
    }

    public bool SkillEnabled
    {
        get { return bEnabled; }
        set { bEnabled = value; }
    }

    public long SkillISN
    {
        get { return _skillISN; }
        set { _skillISN = value; }
    }

    public bool IsGunSkill
    {
        get;
        set;
    }

    /// <summary>
    /// With actions, it enters the start action; otherwise it plays SkillAnimInfo. The auto-start
    /// sound plays even when bSkipAnimation suppresses the animation.
    /// </summary>
    public void StartAnimation()
    {
        if (!bSkipAnimation)
        {
            if (bUseSkillAction)
            {
                if (startActionIndex != -1)
                {
                    ChangeAction(startActionIndex);
                }
            }
            else if (this.SkillAnimInfo != null)
            {
                this.SkillAnimInfo.StartAnim(ownerCharacter.Animator);
            }
        }

        if (ownerCharacter.dfSkillSound != null)
            ownerCharacter.dfSkillSound.AutoStartPlaySkillSound(iFactoryIndex, ownerCharacter.transform);
    }

    //스킬 시전할 때 최초 1회 타겟의 최종 위치를 설정. 
    public virtual void SetTargetPosition()
    {
        // Sets the initial target once per cast. An actor target keeps its previous position only
        // when it is cloaked and the owner has lost its target. Example for OwnerDirection: center
        // (0,1,0), aim (0,0,1) and range 1000 give (0,1,1000).
        switch (this.eTargetType)
        {
            case ESkillTargetType.TargetActor:
                if(SkillTargetActor != null)
                {
                    if(SkillTargetActor.IsCloacking() == false || ownerCharacter.bTargetLost == false)
                    {
                        this.SkillTargetPosition = this.SkillTargetActor.GetAimTarget(-1);
                    }                    
                }
                break;
            case ESkillTargetType.OwnerDirection:
            case ESkillTargetType.WeaponDirection:
                this.SkillTargetPosition = ownerCharacter.collisionCenter + ownerCharacter.GetAimDirection() * SkillMaxRange;
                break;
            case ESkillTargetType.OwnerRelative:
                this.SkillTargetPosition = ownerCharacter.collisionCenter + ownerCharacter.rotation * this.PositionOffset;
                break;
            case ESkillTargetType.TargetPosition:
                break;
            case ESkillTargetType.TargetCoverNode:
            case ESkillTargetType.TargetCoverNodeAll:
            case ESkillTargetType.TargetCoverNodeSpecial:
                SkillTargetPosition = ownerCharacter.GetTagetSkillCoverNode(bTargetCoverNodeRandom, onlyPlayerUseCovernode);
                break;
        }
        // Matching the destination to the start point means nothing slides until
        // UpdateTargetPosition picks a new destination.
        skillTargetDest = SkillTargetPosition;
     }
    /// <summary>
    /// Picks a fresh destination per target type and eases SkillTargetPosition toward it. Actor
    /// targets follow the controller's current enemy when it differs, so Controller must exist for
    /// that type. Cover-node and TargetPosition targets do not move.
    /// </summary>
    public virtual void UpdateTargetPosition(float timeDelta)
    {
        switch (this.eTargetType)
        {
            case ESkillTargetType.TargetActor:
                if (this.SkillTargetActor != null)
                {
                    var oldTarget = ownerCharacter.Controller.GetTargetEnemy();
                    if (oldTarget != null && oldTarget != this.SkillTargetActor)
                    {
                        this.SkillTargetActor = oldTarget;
                    }
                    skillTargetDest = this.SkillTargetActor.GetAimTarget(-1);
                }
                break;
            case ESkillTargetType.OwnerDirection:
            case ESkillTargetType.WeaponDirection:
                skillTargetDest = ownerCharacter.collisionCenter + ownerCharacter.GetAimDirection() * SkillMaxRange;
                break;
            case ESkillTargetType.OwnerRelative:
                skillTargetDest = ownerCharacter.collisionCenter + ownerCharacter.rotation * this.PositionOffset;
                break;
            case ESkillTargetType.TargetPosition:
                break;
            case ESkillTargetType.TargetCoverNode:
            case ESkillTargetType.TargetCoverNodeSpecial:
                skillTargetDest = SkillTargetPosition;
                break;
        }
        // MoveTowards never overshoots: 3 units away at speed 5 and a 0.1 s frame moves 0.5 units,
        // and the final step lands exactly on the destination.
        if( skillTargetDest != SkillTargetPosition )
        {
            SkillTargetPosition = Vector3.MoveTowards(SkillTargetPosition, skillTargetDest, timeDelta * TargetTraceSpeed);
        }
    }

    [System.NonSerialized]
    float fLastEnterTime;
    public float lastEnterTime
    {
        get { return fLastEnterTime; }
    }

    [System.NonSerialized]
    float fLastExitTime;
    /// <summary>
    /// Seconds of cooldown left; any value above zero blocks isUsable.
    /// </summary>
    [System.NonSerialized]
    private float fRemainCoolTime;
    public float lastExitTime
    {
        get { return fLastExitTime; }
    }
    /// <summary>
    /// Order matters: the action sequence advances first, then the time limit is checked before
    /// target tracking and the exit-event timer, and the cooldown ticks last. Example: duration 1.0
    /// and 0.25 s frames reach 1.0 on the fourth call, which is not over the limit, so the fifth
    /// call returns Complete.
    /// </summary>
    public virtual ESkillUpdateResult UpdateSkill(float timeDelta)
    {
        if (bUseSkillAction)
        {
            //스킬 최초 진입시 startactionname으로 시작한다.(이때 currnetAction은 null이다.)
            if (currentAction != null && UpdateAction(currentAction, ownerCharacter.GameInput, timeDelta) == ESkillUpdateResult.Complete)
            {
                // The next action is the one after the current action in the array; -1 means the
                // current one was last.
                int nextActionIndex = GetNextActionIndex(currentAction);
                if (nextActionIndex == -1)
                {
                    //모든 액션 끝(애니메이션도 끝났으면 스킬종료, 아니면 아래 fstatetime 계산하면서 스킬 종료 대기)
                   currentAction = null;
                    if (this.bEndSkillAllActionEnd)
                        return ESkillUpdateResult.Complete;
                }
                else
                {
                    //다음 액션으로.
                    ChangeAction(nextActionIndex);
                }
            }
        }

        // The time limit runs even while actions are in progress.
        fStateTime += (float)timeDelta;
        if (fStateTime > this.SkillDuration && SkillDuration > 0.0f)
        {

            return ESkillUpdateResult.Complete;
        }

        if (this.bUpdateTargetPosition)
            UpdateTargetPosition(timeDelta);

        // The timer starts at zero when the "ExitSkill" event arrives and grows by Time.deltaTime
        // rather than the timeDelta argument. Example: ExitTimeByEvent 1.0 completes on the first
        // update after more than one second of accumulated frame time.
        if (this.bExit)
        {
            if (exitStartTime > this.ExitTimeByEvent)
            {

                this.bExit = false;
                return ESkillUpdateResult.Complete;
            }
            else
            {
                exitStartTime += Time.deltaTime;
            }
        }
        // The cooldown also ticks while the skill runs, but ExitSkill restarts it at full length.
        UpdateCoolTime(timeDelta);
        return ESkillUpdateResult.Working;
    }

    /// <summary>
    /// Finds the action by reference with a linear scan. Example: with 3 actions and the current
    /// one at index 2, index 3 is out of range, so it returns -1, as it also does when the action
    /// is not in the array.
    /// </summary>
    public int GetNextActionIndex(ActionInSkill action)
    {
        int nextActionIndex = -1;
        for (int i = 0; i < SkillActions.Length; i++)
        {
            if (SkillActions[i] == action)
            {
                nextActionIndex = i + 1;
                break;
            }
        }

        if (nextActionIndex != -1)
        {
            if (nextActionIndex < SkillActions.Length)
            {
                return nextActionIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// A Duration action completes only if its duration is above zero; an AnimEnd action completes
    /// when its animation reports done; any other end condition keeps it Working.
    /// </summary>
    public virtual ESkillUpdateResult UpdateAction(ActionInSkill action, GameInput ownerInput, float timeDelta)
    {
        action.currentActionTime += timeDelta;

        switch (action.eEndCondtion)
        {
            case ActionInSkill.ActionEndCondtion.Duration:
                if (action.ActionDuration > 0.0f &&
                    action.currentActionTime > action.ActionDuration)
                {
                    return ESkillUpdateResult.Complete;
                }
                break;
            case ActionInSkill.ActionEndCondtion.AnimEnd:
                if (action.IsAnimEnd())
                {
                    return ESkillUpdateResult.Complete;
                }
                break;
        }

        return ESkillUpdateResult.Working;
    }
    /// <summary>
    /// Undoes EnterSkill's owner changes in a fixed order: exit the current action, start the full
    /// cooldown, play the end animation unless dead, destroy spawned effects, restore speed,
    /// reverse weapon hides, then clear god mode and the player-skill state.
    /// </summary>
    public virtual void ExitSkill()
    {
        if (bUseSkillAction)
        {
            if (currentAction != null)
                ExitAction(currentAction);
        }
        StartCoolTime();
        fLastExitTime = Time.time;
        if (!ownerCharacter.IsDead())
        {
            this.SkillEndAnimInfo.StartAnim(ownerCharacter.Animator);
        }

        //spawned effect destroy
        for( int i=0; i< spawnedEffects.Count; i++ )
        {
            // Effects already destroyed elsewhere compare equal to null in Unity and are skipped.
            if( spawnedEffects[i] != null)
            {
                GameObject.Destroy(spawnedEffects[i]);
            }
        }
        spawnedEffects.Clear();

        ownerCharacter.RestoreMoveSpeed();
        if (weaponHide != null)
        {
            for (int i = 0; i < weaponHide.Length; i++)
            {
                // The reverse of the value applied in EnterSkill.
                ownerCharacter.HideWeapon(weaponHide[i].slot, !weaponHide[i].Hide);
            }
        }

        if (ownerCharacter.Controller != null)
            ownerCharacter.Controller.bExitSkillOccur = true;

        {
            if (this.bGod)
            {
                this.ownerCharacter.bGodMode = false;
            }

            if (this.bPlayerSkill)
            {
                // The flag is cleared before the call so the player-skill exit runs once per
                // ExitSkill.
                this.bPlayerSkill = false;
                (this.ownerCharacter as CharacterHuman).PlayerSkillExit();
            }
        }

        IsPlaying = false;
    }

    /// <summary>
    /// There is no break, so with duplicate names every matching action is switched into in turn;
    /// the last match ends current, and earlier ones are entered and immediately exited.
    /// </summary>
    public void ChangeAction(string actionName)
    {
        if (bUseSkillAction)
        {
            for (int i = 0; i < SkillActions.Length; i++)
            {
                if (SkillActions[i].ActionName == actionName)
                {
                    previousAction = currentAction;
                    currentAction = SkillActions[i];
                    if (previousAction != null)
                    {
                        ExitAction(previousAction);
                    }
                    EnterAction(currentAction);
                }
            }
        }
    }

    /// <summary>
    /// Out-of-range indices are ignored. Passing the current index exits and re-enters the same
    /// action, because previous and current are the same object.
    /// </summary>
    public void ChangeAction(int actionIndex)
    {
        if (actionIndex < 0 || actionIndex >= SkillActions.Length)
            return;

        previousAction = currentAction;
        currentAction = SkillActions[actionIndex];
        if (previousAction != null)
        {
            ExitAction(previousAction);
        }
        EnterAction(currentAction);
    }

    /// <summary>
    /// Returns the first action with the name, or -1 for no actions or no match.
    /// </summary>
    public int GetActionIndex(string actionName)
    {
        if (SkillActions == null || SkillActions.Length == 0)
            return -1;
        for (int i = 0; i < SkillActions.Length; i++)
        {
            if (SkillActions[i].ActionName == actionName)
            {
                return i;
            }
        }
        return -1;
    }

    public virtual void EnterAction(ActionInSkill action)
    {
        if (action != null)
            action.EnterAction();
    }

    public virtual void ExitAction(ActionInSkill action)
    {
        if (action != null)
            action.ExitAction();
    }

    /// <summary>
    /// Range is inclusive: with min 2 and max 10, a distance of 10 is reachable and 10.1 is not.
    /// Without a target enemy it is false.
    /// </summary>
    public bool IsSkillReachable(AIController ctrl)
    {
        if (ctrl.targetEnemy == null)
            return false;

        float dist = ctrl.controlledCharacter.DistanceFromCenter(ctrl.targetEnemy.position);
        if (dist >= this.SkillMinRange &&
            dist <= this.SkillMaxRange)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every effect whose EventTag equals the event name spawns, so one event can trigger several
    /// effects.
    /// </summary>
    public virtual void OnAnimEvent(string eventName)
    {
        for (int i = 0; i < EffectInfos.Length; i++)
        {
            if (EffectInfos[i].EventTag == eventName && EffectInfos[i].EffectPrefab != null)
            {
                SkillSpawnEffect(EffectInfos[i]);
            }
        }
        if (weaponHideEvents != null)
        {
            for (int i = 0; i < this.weaponHideEvents.Length; i++)
            {
                if (this.weaponHideEvents[i].eventName == eventName)
                {
                    ownerCharacter.HideWeapon(this.weaponHideEvents[i].slot, this.weaponHideEvents[i].Hide);
                    if (this.weaponHideEvents[i].Hide == false)
                        ownerCharacter.SetIKEnable(true);
                }
            }
        }
        // Only the literal "ExitSkill" event arms the exit timer, and only for ExitSkillByEvent
        // skills; a repeat event restarts the timer from zero.
        if (eventName == "ExitSkill" && this.ExitSkillByEvent)
        {
            this.bExit = true;
            this.exitStartTime = 0.0f;
        }
    }

    /// <summary>
    /// Sounds are looked up by event name and this skill's factory index, and played at the owner's
    /// transform for the owner's sex.
    /// </summary>
    public virtual void OnSkillSoundEvent(string eventName)
    {
        if (ownerCharacter.dfSkillSound != null)
            ownerCharacter.dfSkillSound.PlaySkillSound(eventName, iFactoryIndex, ownerCharacter.transform, ownerCharacter.eSex);
    }

    //해당 스킬에 적격한 이벤트는 여기서 ActorEvent를 체크하여 처리한다.
    public virtual void OnActorEvent(ActorEvent actorEv)
    {

    }

    public virtual void NotifyAttackBox(GameActor attacked, EHitBox hitboxtype)
    {

    }

    /// <summary>
    /// Spawns the prefab at the owner's position and rotation, then re-places it by location type,
    /// applies the optional scale, and tracks it for cleanup in ExitSkill. A null effInfo returns
    /// null; callers check EffectPrefab before calling.
    /// </summary>
    public GameObject SkillSpawnEffect(SkillEffect effInfo)
    {
        if (effInfo == null)
            return null;

        GameObject spawned = GameObject.Instantiate(effInfo.EffectPrefab, this.ownerCharacter.position, this.ownerCharacter.rotation);
        switch (effInfo.locationType)
        {
            case SkillEffect.EffectLocationType.BoneAttach:
                // Parented to the named bone, then offset in that bone's local space. An empty
                // bone name leaves the effect at the owner's pose, unparented.
                if (effInfo.AttachBoneName != string.Empty)
                {
                    ownerCharacter.AttachObjectAt(spawned, effInfo.AttachBoneName);
                    spawned.transform.localPosition = effInfo.OffsetPosition;
                    spawned.transform.localRotation = Quaternion.Euler(effInfo.OffsetRotation.x, effInfo.OffsetRotation.y, effInfo.OffsetRotation.z);
                }
                break;
            // Copies the bone's world pose once without parenting, so the effect does not follow
            // the bone; a missing bone keeps the owner's pose.
            case SkillEffect.EffectLocationType.BoneLocation:
                if (effInfo.AttachBoneName != string.Empty)
                {
                    Transform t = ownerCharacter.GetBoneTransform(effInfo.AttachBoneName);
                    if (t != null)
                    {
                        spawned.transform.position = t.position;
                        spawned.transform.rotation = t.rotation;
                    }
                }
                break;
            // Example: owner at (10,0,0) turned 90 degrees about Y, offset (0,0,2). Self space
            // gives (12,0,0); World space gives (10,0,2) with the offset rotation used as is.
            case SkillEffect.EffectLocationType.OffsetFromCharacter:
                Vector3 finalPosition = ownerCharacter.position;
                Quaternion finalRotation = ownerCharacter.rotation;
                switch (effInfo.OffsetSpace)
                {
                    case Space.Self:
                        finalPosition = finalPosition + ownerCharacter.rotation * effInfo.OffsetPosition;
                        finalRotation = effInfo.OffsetRotation * ownerCharacter.rotation;
                        break;
                    case Space.World:
                        finalPosition = finalPosition + effInfo.OffsetPosition;
                        finalRotation = effInfo.OffsetRotation;
                        break;
                }
                spawned.transform.position = finalPosition;
                spawned.transform.rotation = finalRotation;
                break;
            // Placed at the ground point found from AttachBoneName; the offset is rotated by the
            // Euler offset, and the same rotation is appended to the owner-facing spawn rotation.
            case SkillEffect.EffectLocationType.Ground:
                Vector3 groundpos = this.ownerCharacter.GroundLocation(effInfo.AttachBoneName);
                spawned.transform.position = groundpos;
                Quaternion offsetQuat = Quaternion.Euler(effInfo.OffsetRotation.x, effInfo.OffsetRotation.y, effInfo.OffsetRotation.z);
                spawned.transform.position += offsetQuat * effInfo.OffsetPosition;
                spawned.transform.rotation = spawned.transform.rotation * offsetQuat;
                break;
            // Parented to the bone. A Self offset is rotated by the owner's rotation and added to
            // the local position; a World offset is added in world space.
            case SkillEffect.EffectLocationType.BoneAttachNoRotate:
                if (effInfo.AttachBoneName != string.Empty)
                {
                    ownerCharacter.AttachObjectAt(spawned, effInfo.AttachBoneName);
                    Vector3 pos = Vector3.zero;
                    switch (effInfo.OffsetSpace)
                    {
                        case Space.Self:
                            pos = ownerCharacter.rotation * effInfo.OffsetPosition;
                            spawned.transform.localPosition += pos;
                            break;
                        case Space.World:
                            pos = effInfo.OffsetPosition;
                            spawned.transform.position += pos;
                            break;
                    }

                    // Builds RotMask from the inverse local rotation of every ancestor, walking up
                    // from the immediate parent, and appends it to the effect's local rotation to
                    // counter the rotation inherited through the bone chain.
                    Transform parent = spawned.transform.parent;
                    Quaternion RotMask = Quaternion.identity;
                    while (parent != null)
                    {
                        RotMask = RotMask * Quaternion.Inverse(parent.localRotation);
                        parent = parent.parent;
                    }

                    spawned.transform.localRotation = spawned.transform.localRotation * RotMask;

                }
                break;
            case SkillEffect.EffectLocationType.AttachCharCenterGround:
                {
                    // Reuses the component if the prefab already has one and hands it the owner;
                    // the component handles placement from there.
                    var comp = spawned.GetComponent<Assets.Scripts.Utility.EffectAttachCharCenter>();
                    if (comp == null)
                        comp = spawned.AddComponent<Assets.Scripts.Utility.EffectAttachCharCenter>();
                    if (comp != null)
                    {
                        comp.ownerActor = ownerCharacter;
                    }
                }
                break;
            case SkillEffect.EffectLocationType.HjEffect:
                {
                    // Same reuse-or-add pattern; Init receives the whole effect description,
                    // including its update and ground settings.
                    var comp = spawned.GetComponent<HjEffect>();
                    if (comp == null)
                        comp = spawned.AddComponent<HjEffect>();
                    if (comp != null)
                    {
                        comp.Init(ownerCharacter, effInfo);
                    }
                }
                break;
            // Any other location type resets the effect to the world origin with no rotation.
            default:
                spawned.transform.position = Vector3.zero;
                spawned.transform.rotation = Quaternion.identity;
                break;
        }

        if (spawned != null)
        {
            // Example: lossyScale (1,1,1) and scale (2,2,2) set localScale to (2,2,2). For
            // attached effects, lossyScale already includes the parent bone's scale.
            if (effInfo.scale.x > 0.0f && effInfo.scale.y > 0.0f && effInfo.scale.z > 0.0f)
            {
                Vector3 parentScale = spawned.transform.lossyScale;
                parentScale.x *= effInfo.scale.x;
                parentScale.y *= effInfo.scale.y;
                parentScale.z *= effInfo.scale.z;
                spawned.transform.localScale = new Vector3(parentScale.x, parentScale.y, parentScale.z);
                //스케일 조정하기 전의 프리팹의 스케일에 옵션 스케일이 곱해집니다.
            }
            spawnedEffects.Add(spawned);
        }
        return spawned;
    }

    /// <summary>
    /// Example: an Invoke weight of 3 with PotentialWeight 2 gives 5. A weight of zero or less is
    /// returned unchanged, so PotentialWeight cannot lift it.
    /// </summary>
    public float CaclSkillInvokeWeight(AIController ctrl)
    {
        if (Invoke == null)
            return 0f;

        float weight = Invoke.CalcWeight(ctrl);
        return weight > 0f ? weight + PotentialWeight : weight;
    }
    /// <summary>
    /// bForceUse skips the isUsable gate but not the range or target checks. Types that need an
    /// actor fail when it is beyond a positive SkillMaxRange; with no actor, only a CharacterHuman
    /// owner may proceed, with actorVar1 set to null. Other target types always pass.
    /// </summary>
    public virtual bool CheckSkillUsable(ref SkillParam param,bool bForceUse = false)
    {
        if (!isUsable && !bForceUse)
            return false;

        switch (this.eTargetType)
        {
            case ESkillTargetType.TargetActor:
            case ESkillTargetType.WeaponDirection:
            case ESkillTargetType.TargetCoverNode:
            case ESkillTargetType.TargetCoverNodeAll:
            case ESkillTargetType.TargetCoverNodeSpecial:
                {
                    GameActor actor = ownerCharacter.GetSkillTarget();
                    if (actor != null)
                    {
                        var dist = actor.DistanceFromCenter(ownerCharacter.position);
                        if (this.SkillMaxRange > 0.0f && dist > this.SkillMaxRange)
                            return false;
                    }
                    else
                    {
                        if (!(ownerCharacter is CharacterHuman))
                            return false;
                    }
                    param.actorVar1 = actor;

                }
                break;
            case ESkillTargetType.TargetPosition:
                // TargetPosition skills get their point from the owner, limited by SkillMaxRange,
                // and EnterSkill copies it into SkillTargetPosition.
                param.vectorVar[0] = ownerCharacter.GetSkillTargetPosition(this.SkillMaxRange);
                break;
        }
        return true;
    }

    /// <summary>
    /// Resets every ability bonus, so CoolTime and damage return to their base values.
    /// </summary>
    public void ClearSkillAbilityValue()
    {
        for (int i = 0; i < AbilityValue.Length; i++)
        {
            AbilityValue[i] = 0;
        }
    }

    /// <summary>
    /// Bonuses accumulate by type without clearing first. Example: two Damage abilities of 5 and 3
    /// add 8 to that slot.
    /// </summary>
    public void ApplySkillAbilities(SkillAbility[] abils)
    {
        if (abils == null || abils.Length == 0)
            return;

        for (int i = 0; i < abils.Length; i++)
        {
            AbilityValue[(int)abils[i].eType] += (float)abils[i].value_s;
        }
    }

    public float GetAbilityValue(SkillAbility.ESkillAbilityType type)
    {
        return AbilityValue[(int)type];
    }

    /// <summary>
    /// Copies the source damage, then adds the Damage ability bonus to the absolute damage and
    /// mirrors it into the plain float. Example: 100 plus a bonus of 8 gives 108.
    /// </summary>
    public void SetupDamageInfo(ref DamageInfoStruct result, DamageInfoStruct src)
    {
        result.CopyFrom(src);
        result.fAbsoluteDamage_s = result.fAbsoluteDamage_s + GetAbilityValue(SkillAbility.ESkillAbilityType.Damage);
        result.fAbsoluteDamage = (float)result.fAbsoluteDamage_s;
    }

    /// <summary>
    /// Only TargetCoverNode faces SkillTargetPosition; every other type faces the controller's
    /// current enemy, and nothing turns when there is none. Controller must exist.
    /// </summary>
    public void AutoRotateToTarget(bool bYangleEnable = false)
    {
        if(eTargetType == ESkillTargetType.TargetCoverNode)
        {
            ownerCharacter.RotateFaceTo(SkillTargetPosition,Vector3.up, bYangleEnable);
        }
        else if (ownerCharacter.Controller.GetTargetEnemy() != null)
            ownerCharacter.RotateFaceTo(ownerCharacter.Controller.GetTargetEnemy().position, Vector3.up, bYangleEnable);
    }

    /// <summary>
    /// Scans round-robin from the stored cursor for a waypoint that is both Usable and PlayerUse;
    /// special picks start at a random index and also skip playerWayPoint. wpList must be
    /// non-empty.
    /// </summary>
    public Vector3 GetWaypointPosition( bool bSpecialType)
    {
        if (bSpecialType)
        {
            searchWayPointInc = UnityEngine.Random.Range(0, wpList.Count);
        }
        int count = 0;
        while (true)
        {
            if(wpList[searchWayPointInc].Usable && wpList[searchWayPointInc].PlayerUse)
            {
                if (bSpecialType)
                {
                    if (playerWayPoint != null)
                    {
                        if (playerWayPoint != wpList[searchWayPointInc])
                        {
                            break;
                        }
                    }
                    else
                        break;

                }
                else
                    break;
            }
            searchWayPointInc++;
            if (searchWayPointInc >= wpList.Count)
                searchWayPointInc = 0;
            count++;
            // After a full pass with no match, the cursor is back where it started, and that
            // waypoint is returned even though it failed the checks.
            if (count == wpList.Count)
                break;
        }
        // Example: 4 waypoints, cursor at 1, only index 3 qualifies. Index 3 is returned and the
        // cursor wraps to 0, so the next call starts past the last pick.
        int currentInc = searchWayPointInc;
        searchWayPointInc++;
        if (searchWayPointInc >= wpList.Count)
            searchWayPointInc = 0;
        return wpList[currentInc].position;
    }
    /// <summary>
    /// Uses the local player's current waypoint, or the waypoint it left while moving between
    /// waypoints. playerWayPoint changes only when that waypoint is in wpList.
    /// </summary>
    void GetPlayerInfoWaypoint()
    {
        var myPlayer = Core.Singleton.Get<GameRegistry>().MyPlayer;
        var player = (myPlayer.GameCharacter as CharacterHuman);
        WayPoint myPoint = player.waypointCurrent;
        if(player.eMovingState == EMovingState.MoveWayPoint)
        {
            myPoint = player.originMoveStartWayPoint;
        }

        for( int i=0; i < wpList.Count; i++)
        {
            if(wpList[i] == myPoint)
            {
                playerWayPoint = wpList[i];
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first listed waypoint that is both Usable and marked safeZone, or null if none
    /// is.
    /// </summary>
    public WayPoint GetSafeAreaWaypoint()
    {
        for (int i = 0; i < wpList.Count; i++)
        {
            if (wpList[i].Usable && wpList[i].safeZone)
            {
                return wpList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The next UpdateSkill adds its delta to float.MaxValue, which stays above any positive
    /// SkillDuration, so the skill completes; a skill with SkillDuration zero or less is not
    /// stopped this way.
    /// </summary>
    public void Stop()
    {
        fStateTime = float.MaxValue;
    }
}
