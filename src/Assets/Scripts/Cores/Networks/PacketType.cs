namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// Command ids for in-match traffic sent with TCP.SendPacket.
	/// </summary>
	public static class PacketType
	{
		/// <summary>
		/// A relay to every player of the room (NG_BROADCAST_REQ); the body starts with the sender's
		/// net id and a P2PItemCode.
		/// </summary>
		public const ushort Game = 22;
	}
}
