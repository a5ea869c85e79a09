using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Cores
{
	using Assets.Scripts.User;

	/// <summary>
	/// The match being played: its map, the players in their seats and which of them hosts.
	/// Multiplayer rooms are filled from the server's user list; local play builds the local
	/// player and bots from the lobby's selected character and its equipment.
	/// </summary>
	public class BattleRoom
	{
		// Bots of local matches play the bot character.
		private const string BotCharacterCode = "CZ00099";

		public dfBattleInfo DFBattleInfo;
		public int AverageLevel;
		public int AverageRank;
		public uint HostID;
		public List<Player> Players = new List<Player>();

		// A room starts with the local player, seated first on team 0, so that matches nobody
		// else joins (training, tutorial) have their player; the players a room is then filled
		// with replace it by net id.
		public BattleRoom()
		{
			GameRegistry registry = Core.Singleton.Get<GameRegistry>();
			LobbyPlayer master = registry.GetLobbyPlayer(UserSlotType.Master);
			if (registry.User != null && master != null)
				CreateDummyPlayerSingle(master.NetID, master.NickName, false, 0, 1, (byte)registry.User.Level, 0, 0, string.Empty, string.Empty);
		}

		public Player CreatePlayerMulti(uint netID, string nickName, bool bHost, byte teamID, byte seatIndex, byte level, int averageRank, int averageLevel, string guildName, string guildMark, int totalRank)
		{
			// The local player plays with the lobby character's equipment, which its saved result names.
			bool local = Core.Singleton.Get<GameRegistry>().IsLocal(netID);
			Player player = _CreatePlayer(local ? _LobbyPlayer().EquipData : new EquipData(), netID, nickName, teamID, seatIndex, level, guildName, guildMark);
			player.IsAI = false;
			player.SlotType = local ? UserSlotType.Master : UserSlotType.AI_Player;
			player.EloRanking = totalRank;
			if (bHost)
				SetHost(netID);
			return player;
		}

		public Player CreateDummyPlayerSingle(uint netID, string nickName, bool bAI, byte teamID, byte seatIndex, byte level, int averageRank, int averageLevel, string guildName, string guildMark)
		{
			User user = Core.Singleton.Get<GameRegistry>().User;
			LobbyPlayer lobbyPlayer = _LobbyPlayer();
			// The lobby character's equipment itself: a skill equipped after the room was made (the
			// tutorial's) goes into the match.
			Player player = _CreatePlayer(lobbyPlayer.EquipData, netID, nickName, teamID, seatIndex, level, guildName, guildMark);
			player.IsAI = bAI;
			player.SlotType = bAI ? UserSlotType.AI_Player : UserSlotType.Master;
			player.CharInven = new CharacterInven();
			player.CharInven.itemcode = bAI ? BotCharacterCode : lobbyPlayer.CharacterInvenData.itemcode;
			player.CharInven.level = level;
			player.EquippedWeapon = lobbyPlayer.GetEquippedWeapon(user);
			player.EquippedCartridge = lobbyPlayer.GetEquippedCartridge(user);
			AverageLevel = averageLevel;
			AverageRank = averageRank;
			if (!bAI)
				SetHost(netID);
			return player;
		}

		private static LobbyPlayer _LobbyPlayer()
		{
			GameRegistry registry = Core.Singleton.Get<GameRegistry>();
			return registry.GetLobbyPlayer(registry.User.lSelectedCharacterISN) ?? registry.GetLobbyPlayer(UserSlotType.Master);
		}

		private Player _CreatePlayer(EquipData equipData, uint netID, string nickName, byte teamID, byte seatIndex, byte level, string guildName, string guildMark)
		{
			Players.RemoveAll(p => p.NetID == netID);
			Player player = new Player(equipData);
			player.NetID = netID;
			player.NickName = nickName;
			player.TeamID = teamID;
			player.SeatIndex = seatIndex;
			// Local matches may seat two players alike; each still gets its own block of actor IDs.
			int idSeat = seatIndex;
			while (Players.Exists(p => p.SeatInfo.SeatIndex == idSeat))
				++idSeat;
			player.SeatInfo = new BattleSeat(idSeat);
			player.Level = level;
			player.clanName = guildName;
			player.clanMark = guildMark;
			player.IsHost = netID == HostID;
			Players.Add(player);
			return player;
		}

		public void SetHost(uint hostNetID)
		{
			HostID = hostNetID;
			Core.Singleton.Get<GameRegistry>().HostID = hostNetID;
			foreach (Player player in Players)
				player.IsHost = player.NetID == hostNetID;
		}

		public Player GetPlayer(uint netID)
		{
			return Players.Find(p => p.NetID == netID);
		}

		// Team -1 means every team; bSpawnedOnly leaves out players whose character is not in the match.
		public Player[] GetPlayers(int teamID, bool bSpawnedOnly)
		{
			return Players.Where(p => (teamID < 0 || p.TeamID == teamID) && (!bSpawnedOnly || p.GameCharacter != null)).ToArray();
		}

		public void SortPlayerByKDA()
		{
			Players = Players.OrderByDescending(KDAValue).ToList();
		}

		// Kills first, then deaths, then assists, packed the way the result ranking reads them.
		private static double KDAValue(Player player)
		{
			CharacterHuman character = player.GameCharacter as CharacterHuman;
			if (character == null)
				return -1.0;
			return character.kill * 10000000.0 + character.death * 10000.0 + character.assist;
		}
	}
}
