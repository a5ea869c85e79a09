using System;

/// <summary>
/// The skill a weapon carries, by its row in the skill table.
/// </summary>
[Serializable]
public class GunSkillInfo
{
	public int skillFactoryIndex = -1;
}
