/*
 * Applies a shader to the owner once per use, on the first update of the skill's "SkillExcute"
 * action.
 */
using UnityEngine;
using System;

[Serializable]
public class dfSkillShaderChange : dfSkillInfo
{
    public Shader skillShader;
    public float shaderDuration;
    public eShaderState shaderState;

    /// <summary>
    /// Stops the shader being reapplied on every update of the action; EnterSkill resets it so each
    /// use applies the shader once.
    /// </summary>
    bool bExcute = false;
    public dfSkillShaderChange()
        : base(true) { }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);
        bExcute = false;
    }

    public override ESkillUpdateResult UpdateAction(ActionInSkill action, GameInput ownerInput, float timeDelta)
    {
        ESkillUpdateResult result = base.UpdateAction(action, ownerInput, timeDelta);

        if (action.ActionName == "SkillExcute" && bExcute == false)
        {
            bExcute = true;
            ownerCharacter.SetShader(skillShader, shaderDuration, shaderState);
        }
        return result;
    }
}
