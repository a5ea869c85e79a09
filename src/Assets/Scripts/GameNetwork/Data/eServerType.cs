/*
 * Which server a connection belongs to: the lobby server or the game server.
 */
namespace Assets.Scripts.GameNetwork.Data
{
	public enum eServerType
	{
		LobbyServer,
		GameServer,
	}
}
