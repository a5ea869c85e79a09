/*
 * A move skill whose exit destroys the owner's game object, so the character vanishes once the
 * base move skill has exited.
 */
using UnityEngine;
using System;

[Serializable]
public class dfSkillSummonDisapear : dfSkillMoveTo
{
    public dfSkillSummonDisapear()
        : base() { }
    public override void ExitSkill()
    {
        base.ExitSkill();

        if (ownerCharacter.gameObject != null)
            UnityEngine.Object.Destroy(ownerCharacter.gameObject);
    }
}
