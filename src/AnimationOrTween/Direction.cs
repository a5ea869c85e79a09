/*
 * Play direction as a sign: Reverse is -1, Toggle 0, Forward 1.
 */
namespace AnimationOrTween
{
	[DoNotObfuscateNGUI]
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward
	}
}
