namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// What NetIndexer keeps for one session type.
	/// </summary>
	public class NetContent
	{
	}
}
