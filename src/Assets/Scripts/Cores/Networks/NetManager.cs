namespace Assets.Scripts.Cores.Networks
{
	public class NetManager
	{
		/// <summary>
		/// The sessions a client keeps; the value indexes NetIndexer.
		/// </summary>
		public enum eSessionType
		{
			TCP = 0,
			UDP = 1,
		}
	}
}
