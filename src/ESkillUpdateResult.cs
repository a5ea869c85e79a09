/// <summary>
/// Skill update result, either still Working or Complete.
/// </summary>
public enum ESkillUpdateResult
{
	Working,
	Complete
}
