/*
 * Skill kinds an actor can use; None is the zero default.
 */
namespace ActorStateDefine
{
	public enum ESkill
	{
		None,
		FlameThrower
	}
}
