/*
 * When to disable, matching Direction's signs: -1 after reverse, 0 never, 1 after forward.
 */
namespace AnimationOrTween
{
	[DoNotObfuscateNGUI]
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
