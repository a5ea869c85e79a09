/*
 * A buff that shows the skill description as item-box effect text in the game UI when it is a gun
 * skill started by the local player's human character. It then applies the base buff.
 */
using UnityEngine;
using System;

using Assets.Scripts.UI;

[Serializable]
public class dfSkillSprint : dfSkillBuff
{
    public dfSkillSprint() : base()
    { }

    public override void InitSkill(GameCharacter owner)
    {
        base.InitSkill(owner);
    }

    public override void EnterSkill(SkillParam param)
    {
        var ownChar = ownerCharacter as CharacterHuman;
        // All four conditions must hold. Otherwise, for example for AI characters or for uses that
        // are not gun skills, the buff applies with no text.
        if (ownChar != null && ownChar.IsMyPlayerActor() && ownChar.gunSkillManager != null && IsGunSkill == true)
        {   
            if(GameUI.instance != null)
            {
                string strShowText = strDescription;
                // The game UI's shared instance may be absent, and in that case the text is
                // skipped.
                GameUI.instance.SetShowGameItemBoxEffectText(strShowText);
            }
        }
        base.EnterSkill(param);
    }

    
    public override void ExitSkill()
    {       
        base.ExitSkill();
    }
}
