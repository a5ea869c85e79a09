namespace Assets.Scripts.Cores.Networks
{
	public enum NETPACKET : ushort
	{
		/// <summary>
		/// NG_BROADCAST_REQ: relayed to the whole room as NG_BROADCAST_NOTICE.
		/// </summary>
		NETPACKET_SEND_BROADCAST_P2P = 22,
	}
}
