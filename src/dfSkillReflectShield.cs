/*
 * A buff that, on a human owner with a gun skill manager, turns damage reflection on at entry and
 * back off at exit.
 */
using UnityEngine;
using System;

[Serializable]
public class dfSkillReflectShield : dfSkillBuff
{
    public float reflectPercent = 0;

    public dfSkillReflectShield() : base()
    { }

    public override void EnterSkill(SkillParam param)
    {
        var character = ownerCharacter as CharacterHuman;
        if(character != null && character.gunSkillManager != null)
        {
            character.gunSkillManager.bReflectShield = true;
            // reflectPercent is a percentage, so 25 becomes a reflect_rate of 0.25.
            character.gunSkillManager.reflect_rate = reflectPercent * 0.01f;
        }
        base.EnterSkill(param);
    }

    public override void ExitSkill()
    {
        var character = ownerCharacter as CharacterHuman;
        if (character != null && character.gunSkillManager != null)
        {
            character.gunSkillManager.bReflectShield = false;
            // Reset to zero so no reflection rate stays behind after the buff ends.
            character.gunSkillManager.reflect_rate = 0f;
        }
        base.ExitSkill();
    }
}
