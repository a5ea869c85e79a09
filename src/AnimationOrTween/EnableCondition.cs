/*
 * Three enable behaviors numbered 0 to 2, with DoNothing as the default 0.
 */
namespace AnimationOrTween
{
	[DoNotObfuscateNGUI]
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}
}
