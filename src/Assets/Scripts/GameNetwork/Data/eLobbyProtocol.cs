namespace Assets.Scripts.GameNetwork.Data
{
	/// <summary>
	/// The lobby and chat ids the lobby scene sends and reads itself; the numbers are those of
	/// NGUSER_LOBBYSERVER_PROTOCOL and NGUSER_CHATSERVER_PROTOCOL.
	/// </summary>
	public enum eLobbyProtocol : ushort
	{
		CTL_CHAT_MSG_REQ = 2003,
		CTL_CHATWHISPER_REQ = 2005,
		CTL_HEARTBEAT_REQ = 2008,

		CTL_CONNECT_REQ = 40002,
		CTL_CONNECT_ACK = 40003,
		PVP_START_REQ = 40004,
		PVP_START_ACK = 40005,
		CTL_ITEM_GET_ANNOUNCE_REQ = 40006,
		CTL_ITEM_GET_ANNOUNCE_ACK = 40007,
		CTL_GM_ANNOUNCE_NOTICE = 40008,
		CTL_FRIEND_ONLINE_REQ = 40010,
		CTL_FRIEND_ONLINE_ACK = 40011,
		CTL_FRIEND_OFFLINE_ACK = 40012,
		CTL_FRIEND_ADD_REQ = 40013,
		CTL_FRIEND_DEL_REQ = 40014,
	}
}
