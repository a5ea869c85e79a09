/*
 * A ranged-weapon skill that drives the owner's weapon slots from a table of fire events.
 * EnterSkill resolves the target from the skill parameter, records each slot's shot mode and fires
 * the events flagged to auto start. The other events start or stop when an animation event of the
 * same name arrives through OnAnimEvent. UpdateSkill counts down timed firing and stops a slot
 * once its time runs out, while SetTargetPosition re-aims every configured slot according to the
 * target type. ExitSkill stops all fire, clears every fire flag and tells the controller that the
 * ranged attack has ended and that enemy scanning may resume.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class dfSkillRangeWeapon : dfSkillInfo
{
    /// <summary>
    /// Start arms the event's timer and begins firing its slot; End stops that slot.
    /// </summary>
    [Serializable]
    public enum EFireAction
    {
        Start,
        End,
    }

    /// <summary>
    /// One weapon trigger: the serialized fields are configuration, and the NonSerialized fields
    /// are runtime state rewritten by EnterSkill and TriggerFireEvent.
    /// </summary>
    [Serializable]
    public class FireEvent
    {
        public string eventName;
        public EWeaponSlot weaponSlot;
        public EFireAction fireAction;
        public bool bAutoStartEnter;
        /// <summary>
        /// Firing time for a Start event. Zero or less means UpdateSkill never stops the slot on a
        /// timer, so it fires until an End event or ExitSkill.
        /// </summary>
        public float duration;
        /// <summary>
        /// Set by a Start trigger and cleared by an End on the same slot, by timing out, or by
        /// ExitSkill.
        /// </summary>
        [NonSerialized]
        public bool bEnterFire;
        [NonSerialized]
        public float fRemainFireTime;
        /// <summary>
        /// Written at EnterSkill only when the slot holds a weapon; otherwise it keeps whatever
        /// value it had.
        /// </summary>
        [NonSerialized]
        public bool bSingleShot;
    }

    public FireEvent[] fireEvents;
    public bool autoRotateToTarget = true;
    public bool autoRatateToTargetY_axisEnable = false;
    /// <summary>
    /// When false, EnterSkill pauses the controller's enemy scan; ExitSkill sends the resume either
    /// way.
    /// </summary>
    public bool changeTargetEnable;

    public dfSkillRangeWeapon()
        : base(true) { }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);
        switch (eTargetType)
        {
            case ESkillTargetType.TargetActor:
                SkillTargetActor = param.actorVar1;
                break;
            case ESkillTargetType.TargetPosition:
                SkillTargetPosition = param.vectorVar[0];
                break;
        }

        // With trace-once on an actor, the position is frozen from entry, so TriggerFireEvent will
        // not call SetTargetPosition.
        if (eTraceType == ETargetTraceType.TraceOnceOnStart && eTargetType == ESkillTargetType.TargetActor)
            bUpdateTargetPosition = false;

        // fireEvents must be non-null here; only GetFireEvent checks for null or empty.
        for (int i = 0; i < fireEvents.Length; ++i)
        {
            Weapon targetWeapon = ownerCharacter.GetWeapon(fireEvents[i].weaponSlot);
            if (targetWeapon != null)
                fireEvents[i].bSingleShot = (targetWeapon.eShotMode == EShotMode.SingleShot);
            // Events that do not auto start are reset so a flag left from the previous use cannot
            // keep the countdown in UpdateSkill running.
            if (fireEvents[i].bAutoStartEnter)
            {
                TriggerFireEvent(fireEvents[i]);
            }
            else
                fireEvents[i].bEnterFire = false;
        }

        ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.RangeAttackStart);
        if(changeTargetEnable == false)
            ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.ScanEnemyPause);
    }

    public override void ExitSkill()
    {
        base.ExitSkill();
        // StopFireAll also covers slots whose End event never arrived.
        ownerCharacter.StopFireAll();

        for (int i = 0; i < fireEvents.Length; ++i)
        {
            fireEvents[i].bEnterFire = false;
        }

        ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.RangeAttackEnd);
        ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.ScanEnemyResume);
    }

    public override void OnAnimEvent(string eventName)
    {
        base.OnAnimEvent(eventName);
        
        // Only the first event whose name matches is triggered.
        FireEvent fireEvent = GetFireEvent(eventName);
        if (fireEvent != null)
        {
            TriggerFireEvent(fireEvent);
        }
    }

    /// <summary>
    /// Start arms the countdown, aims every configured slot and starts firing only the event's own
    /// slot. End stops the slot and clears bEnterFire on every event that shares it, so a timed
    /// Start on that slot stops counting down too.
    /// </summary>
    private void TriggerFireEvent(FireEvent fireeventobject)
    {
        if (fireeventobject.fireAction == EFireAction.Start)
        {
            fireeventobject.bEnterFire = true;
            fireeventobject.fRemainFireTime = fireeventobject.duration;
            // Every slot is first pointed at the stored position, so the weapons are aimed even
            // when refreshing is off.
            for (int i = 0; i < fireEvents.Length; ++i)
            {
               
                ownerCharacter.SetWeaponTarget(fireEvents[i].weaponSlot, SkillTargetPosition);
            }
            if (bUpdateTargetPosition)
                SetTargetPosition();
            // After the first Start in trace-once mode, later Starts reuse the frozen position.
            if(eTraceType == ETargetTraceType.TraceOnceOnStart)
                bUpdateTargetPosition = false;
            ownerCharacter.StartFire(fireeventobject.weaponSlot);
        }
        else if (fireeventobject.fireAction == EFireAction.End)
        {
            ownerCharacter.StopFire(fireeventobject.weaponSlot);
            for (int i = 0; i < fireEvents.Length; ++i)
            {
                if (fireEvents[i].weaponSlot == fireeventobject.weaponSlot)
                {
                    fireEvents[i].bEnterFire = false;
                }
            }
        }
    }

    /// <summary>
    /// Linear search by exact string; a null or empty table returns null.
    /// </summary>
    private FireEvent GetFireEvent(string eventName)
    {
        if (fireEvents == null || fireEvents.Length <= 0)
            return null;
        for(int i = 0; i< fireEvents.Length ; ++i)
        {
            if(fireEvents[i].eventName == eventName)
            { return fireEvents[i]; }
        }

        return null;
    }

    public override ESkillUpdateResult UpdateSkill(float timeDelta)
    {
        ESkillUpdateResult result = base.UpdateSkill(timeDelta);
        
        for (int i = 0; i < fireEvents.Length; ++i)
        {
            // Example: duration 2 with 0.5 per update leaves 1.5, 1.0, 0.5, then 0.0, which is not
            // below zero; the fifth update reaches -0.5 and stops the slot.
            if (fireEvents[i].bEnterFire && fireEvents[i].duration > 0f)
            {
                fireEvents[i].fRemainFireTime -= timeDelta;
                if (fireEvents[i].fRemainFireTime < 0f)
                {
                    fireEvents[i].bEnterFire = false;
                    ownerCharacter.StopFire(fireEvents[i].weaponSlot);
                }
            }
        }

        // Rotation runs on every update, whether or not any slot is firing.
        if (autoRotateToTarget)
            AutoRotateToTarget(autoRatateToTargetY_axisEnable);

        return result;
    }

    public override void SetTargetPosition()
    {
        switch (eTargetType)
        {
            case ESkillTargetType.TargetActor:
                if (SkillTargetActor != null)
                {
                    // If the target is cloaked and the owner has lost it, the last stored position
                    // is kept.
                    if (SkillTargetActor.IsCloacking() == false || ownerCharacter.bTargetLost == false)
                    {
                        // The controller's current enemy replaces the skill target when they
                        // differ, so the aim follows the controller's choice.
                        GameActor targetEnemy = ownerCharacter.Controller.GetTargetEnemy();
                        if (targetEnemy != null && targetEnemy != SkillTargetActor)
                            SkillTargetActor = targetEnemy;

                        SkillTargetPosition = SkillTargetActor.GetAimTarget(-1);
                        for (int i = 0; i < fireEvents.Length; ++i)
                        {
                            ownerCharacter.SetWeaponTarget(fireEvents[i].weaponSlot, SkillTargetPosition);
                        }
                    }
                }
                break;
            case ESkillTargetType.OwnerDirection:
                // A point SkillMaxRange ahead along the owner's aim direction.
                SkillTargetPosition = ownerCharacter.position + ownerCharacter.GetAimDirection() * SkillMaxRange;
                for (int i = 0; i < fireEvents.Length; ++i)
                {
                    ownerCharacter.SetWeaponTarget(fireEvents[i].weaponSlot, SkillTargetPosition);
                }
                break;
            case ESkillTargetType.OwnerRelative:
                // PositionOffset is rotated into the owner's local space; for example (0,0,5)
                // becomes 5 units in front of the owner.
                SkillTargetPosition = ownerCharacter.position + ownerCharacter.rotation * PositionOffset;
                for (int i = 0; i < fireEvents.Length; ++i)
                {
                    ownerCharacter.SetWeaponTarget(fireEvents[i].weaponSlot, SkillTargetPosition);
                }
                break;
            // Reuses the position captured at EnterSkill.
            case ESkillTargetType.TargetPosition:
                for (int i = 0; i < fireEvents.Length; ++i)
                {
                    ownerCharacter.SetWeaponTarget(fireEvents[i].weaponSlot, SkillTargetPosition);
                }
                break;
            // Weapons aim along their own direction, and SkillTargetPosition is left unchanged.
            case ESkillTargetType.WeaponDirection:
                for (int i = 0; i < fireEvents.Length; ++i)
                {
                    ownerCharacter.SetWeaponTargetWeaponDir(fireEvents[i].weaponSlot);
                }
                break;
            case ESkillTargetType.TargetCoverNode:
            case ESkillTargetType.TargetCoverNodeSpecial:
                SkillTargetPosition = ownerCharacter.GetTagetSkillCoverNode(bTargetCoverNodeRandom);

                for (int i = 0; i < fireEvents.Length; ++i)
                {
                    ownerCharacter.SetWeaponTarget(fireEvents[i].weaponSlot, SkillTargetPosition);
                }
                // In continuous-random mode, every call after the first passes true to
                // GetTagetSkillCoverNode.
                if (eTraceType == ETargetTraceType.TracecontinuousRandom)
                    bTargetCoverNodeRandom = true;

                break;
        }
    }
}
