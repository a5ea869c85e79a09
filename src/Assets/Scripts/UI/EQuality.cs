namespace Assets.Scripts.UI
{
	/// <summary>
	/// Graphic quality levels, numbered as Option.eGraphicQuality so the two compare as ints.
	/// </summary>
	public enum EQuality
	{
		Low,
		Middle,
		GoodEffect,
		High,
		Ultra
	}
}
