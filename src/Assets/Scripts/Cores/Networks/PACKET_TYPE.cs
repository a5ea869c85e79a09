namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// Game-server command ids, and the PTP_ID sub ids written after the net id inside a
	/// PROTOCOL_TYPE broadcast.
	/// </summary>
	public static class PACKET_TYPE
	{
		public const ushort PROTOCOL_TYPE = 22;
		public const ushort ACTOR_MOVING_STATE = 26;
		public const ushort SKILL_TO_ACTOR = 32;
		public const ushort HP_RECOVER = 45;
		public const ushort ACTOR_CHECK_LATENCY = 47;

		public const ushort SKILL_LIST = 20; // PTP_ID.MONSTER_SKILL
		public const ushort PING_REQUEST = 23; // PTP_ID.IN_GAMENETWORK_LATENCY
		public const ushort RESURRECT_AUTO_BY_SOLODEAD = 28; // PTP_ID.IMMEDIATE_RESURRECT_PVP
	}
}
