/*
 * A ranged-weapon skill limited to AI-controlled owners unless forced. It turns a laser scope on
 * at entry and sends the scope-off notice on each animation event.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.UI;

[Serializable]
public class dfSkillRangeWeaponSnipe : dfSkillRangeWeapon
{
    public dfSkillRangeWeaponSnipe()
    {
    }

    public override bool CheckSkillUsable(ref SkillParam param, bool bForceUse = false)
    {
        // Without a forced use, the skill is usable only when the base check passes and the owner
        // is AI controlled. A forced use returns the base result alone, even for an owner that is
        // not AI controlled.
        bool canUse = base.CheckSkillUsable(ref param, bForceUse);

        if (bForceUse == false)
        {
            if(canUse == false || ownerCharacter.bAIControlled == false)
                return false;
        }
        return canUse;
    }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);
        ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.LaserScopeOn);
    }

    public override void ExitSkill()
    {
        base.ExitSkill();
    }

    public override void OnAnimEvent(string eventName)
    {
        base.OnAnimEvent(eventName);
        // Sent on every animation event, whether or not the event matched a fire event.
        ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.LaserScopeOff);
    }
}
