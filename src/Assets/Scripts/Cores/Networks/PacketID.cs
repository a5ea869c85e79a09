namespace Assets.Scripts.Cores.Networks
{
	public static class PacketID
	{
		/// <summary>
		/// A relay to every player of the room (NG_BROADCAST_REQ); the body starts with the host id
		/// and a MessageID.
		/// </summary>
		public const ushort CoopGameData = 22;
		/// <summary>
		/// NG_PLAY_SPAWN_ITEM_REQ, answered to the room by NG_PLAY_SPAWN_ITEM_NOTICE.
		/// </summary>
		public const ushort SpawnGameItemBox = 41;
	}
}
