/*
 * Raises the gun-skill gauge once at skill entry, and only when the owner is the local player's
 * own actor.
 */
using UnityEngine;
using System;

using Assets.Scripts.Cores;


[Serializable]
public class dfSkillSkillGageUp : dfSkillInfo
{
    /// <summary>
    /// Passed unchanged to SetGunSkillGage at entry.
    /// </summary>
    public float skillGageUpRatio = 0.3f;

    public dfSkillSkillGageUp()
        : base(true) { }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);
        SkillSkillGageUp();
    }

    public override void ExitSkill()
    {
        base.ExitSkill();
    }

    public override void OnAnimEvent(string eventName)
    {
        base.OnAnimEvent(eventName);
    }

    public override ESkillUpdateResult UpdateAction(ActionInSkill action, GameInput ownerInput, float timeDelta)
    {
        ESkillUpdateResult result = base.UpdateAction(action, ownerInput, timeDelta);

        return result;
    }

    void SkillSkillGageUp()
    {
        // Characters that are not the local player's actor get no gauge change.
        if (ownerCharacter.IsMyPlayerActor())
        {
            // This assumes the local player's actor is a CharacterHuman with a gun skill manager,
            // because nothing here checks for null.
            CharacterHuman user = ownerCharacter as CharacterHuman;


            user.gunSkillManager.SetGunSkillGage(skillGageUpRatio);
        }
    }
}
