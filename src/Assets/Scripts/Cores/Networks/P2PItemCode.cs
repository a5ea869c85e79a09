namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// Sub ids of a PacketType.Game broadcast; the receiver dispatches them as PTP_ID.
	/// </summary>
	public enum P2PItemCode : ushort
	{
		SYNC_FIREINFO = 7, // PTP_ID.PLAYER_FIREINFO
		SYNC_THROWOBJECT = 8, // PTP_ID.PLAYER_THROWINFO
		SYNC_CHANGE_FSM = 12, // PTP_ID.ACTOR_ACTION
		SYNC_INVERSEDIR = 24, // PTP_ID.INVERSE_DIR
		SET_PLAYERSTART = 25, // PTP_ID.SET_PLAYER_START_INFO
		RESURRECT_POSITION_PVP = 26, // PTP_ID.RESURRECT_POSITION_PVP
		SYNC_ASSIST_POINT_PVP = 27, // PTP_ID.ASSIST_PVP
	}
}
