namespace Assets.Scripts.Cores.Apps
{
	/// <summary>
	/// Named levels of Option.GraphicQuality for comparisons with it.
	/// </summary>
	public static class GraphicQuality
	{
		public const Option.eGraphicQuality Ultra = Option.eGraphicQuality.qUltra;
	}
}
