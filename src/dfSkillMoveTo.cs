using System;

/// <summary>
/// A skill that carries its owner toward the skill's target at SkillMoveSpeed.
/// </summary>
[Serializable]
public class dfSkillMoveTo : dfSkillInfo
{
	public dfSkillMoveTo() : base(true)
	{
	}
}
