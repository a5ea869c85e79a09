namespace Assets.Scripts.GameNetwork.Data
{
	/// <summary>
	/// The game-server and chat ids the lobby scene handles; the numbers are those of
	/// NGUSER_GAMESERVER_PROTOCOL and NGUSER_CHATSERVER_PROTOCOL.
	/// </summary>
	public enum jalvoLiaProtocol : ushort
	{
		CONNECT_REQ = 1,
		CONNECT_ACK = 2,
		MY_MASTERCHAR_INFO_REQ = 3,
		NTF_ENTER_USER = 4,
		GAME_USER_LIST_NOTICE = 9,
		GAME_START_NOTICE = 11,

		CHAT_ENTER_ACT = 2001,
		CHAT_NEXTSERVER_ACT = 2002,
		CHAT_MSG_ACT = 2004,
		CHATWHISPER_ACT = 2006,
		CHATWHISPER_SUCCESS_ACK = 2007,
	}
}
