/*
 * Keeps one team's state: its actors by role, its player start points, a kill tally and score, and
 * the rules for choosing where its players spawn or respawn. Start points are deduplicated and
 * kept sorted, so integer indices refer to that sorted order. The respawn choosers score each
 * start by how close living players are and prefer empty starts. They remember the last chosen
 * start per slot so it is blocked for a few seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.Scenes;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

[Serializable]
public class TeamInfo
{
	/// <summary>
	/// Team ids: the two player sides are 0 and 1, and monsters are 2.
	/// </summary>
	public const int TeamPlayerRed = 0;

	public const int TeamPlayerBlue = 1;

	public const int TeamMonster = 2;

	public int iTeamID;

	public List<GameActor> actorPlayers;

	public List<GameActor> actorTeamMember;

	public List<GameActor> actorMonsters;

	public List<GameActor> actorBoss;

	public List<GameActor> enemies;

	private List<PlayerStart> playerStarts;

	public List<KillResult> killResult;

	/// <summary>
	/// Round-robin cursor for GetPlayerStart(UserSlotType); Clear does not reset it, so cycling
	/// carries on across calls.
	/// </summary>
	private int lastUsedPlayerStart;

	public int TeamScore;

	/// <summary>
	/// Last chosen start index and its time, per slot. FFA always uses slot 0 and team respawn uses
	/// the player's TeamID, so that id must be 0 or 1.
	/// </summary>
	private int[] recentResurrectIndex = new int[2];

	private DateTime[] recentResurrectTime = new DateTime[2];

	public TeamInfo(int teamid)
	{
		iTeamID = teamid;
		actorPlayers = new List<GameActor>();
		actorTeamMember = new List<GameActor>();
		actorMonsters = new List<GameActor>();
		enemies = new List<GameActor>();
		actorBoss = new List<GameActor>();
		playerStarts = new List<PlayerStart>();
		killResult = new List<KillResult>();
	}

	/// <summary>
	/// Leaves actorPlayers, TeamScore and the round-robin cursor as they are. Resurrect slots reset
	/// to -1 so no start is blocked.
	/// </summary>
	public void Clear()
	{
		actorTeamMember.Clear();
		actorMonsters.Clear();
		actorBoss.Clear();
		enemies.Clear();
		playerStarts.Clear();
		killResult.Clear();
		for (int i = 0; i < 2; i++)
		{
			recentResurrectIndex[i] = -1;
			recentResurrectTime[i] = default(DateTime);
		}
	}

	/// <summary>
	/// Sorts with the default comparer after each insert, so PlayerStart must be comparable.
	/// </summary>
	public void AddPlayerStart(PlayerStart start)
	{
		if (!playerStarts.Contains(start))
		{
			playerStarts.Add(start);
			playerStarts.Sort();
		}
	}

	/// <summary>
	/// Out-of-range indices return null instead of throwing.
	/// </summary>
	public PlayerStart GetPlayerStart(int n)
	{
		try
		{
			return playerStarts[n];
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Prefers starts of the requested slot type, uses all starts when none match, and returns the
	/// nearest by squared distance.
	/// </summary>
	public PlayerStart GetClosestPlayerStart(Vector3 position, UserSlotType type)
	{
		if (playerStarts == null || playerStarts.Count == 0)
		{
			return null;
		}
		List<PlayerStart> list = new List<PlayerStart>();
		for (int i = 0; i < playerStarts.Count; i++)
		{
			if (playerStarts[i].SlotType == type)
			{
				list.Add(playerStarts[i]);
			}
		}
		if (list.Count == 0)
		{
			list = playerStarts;
		}
		return (from pl in list
			orderby Vector3.SqrMagnitude(pl.position - position)
			select pl).FirstOrDefault();
	}

	/// <summary>
	/// Scans at most one full loop from the cursor for the next start of this type and leaves the
	/// cursor just past it. With starts [A,B,C], only B matching and the cursor at 0, it returns B
	/// and sets the cursor to 2. With no match it returns the first start.
	/// </summary>
	public PlayerStart GetPlayerStart(UserSlotType type)
	{
		if (playerStarts == null || playerStarts.Count == 0)
		{
			return null;
		}
		PlayerStart playerStart = null;
		int num = 0;
		while (true)
		{
			lastUsedPlayerStart %= playerStarts.Count;
			playerStart = playerStarts[lastUsedPlayerStart];
			if (playerStart.SlotType == type)
			{
				lastUsedPlayerStart++;
				break;
			}
			lastUsedPlayerStart++;
			num++;
			if (num >= playerStarts.Count)
			{
				playerStart = playerStarts[0];
				break;
			}
		}
		return playerStart;
	}

	/// <summary>
	/// Each start scores the sum of (30 - d)^2 over living players other than respawnPlayer within
	/// 30 units, so a player 20 away adds 100. The start chosen in the last 10 seconds scores
	/// float.MaxValue. Scores sort ascending, so when several starts score zero one of them is
	/// picked at random; otherwise the lowest score wins.
	/// </summary>
	public byte GetPlayerStartIndex_FFA_Safezone(Player respawnPlayer)
	{
		if (playerStarts == null || playerStarts.Count == 0)
		{
			return 0;
		}
		byte b = 0;
		BattleRoom battleRoom = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().BattleRoom;
		Dictionary<int, float> dictionary = new Dictionary<int, float>(playerStarts.Count);
		int num = 0;
		for (int i = 0; i < playerStarts.Count; i++)
		{
			dictionary.Add(i, 0f);
			if (i == recentResurrectIndex[0] && (DateTime.Now - recentResurrectTime[0]).TotalSeconds < 10.0)
			{
				dictionary[i] = float.MaxValue;
				continue;
			}
			for (int j = 0; j < battleRoom.Players.Count; j++)
			{
				Player player = battleRoom.Players[j];
				if (player == null || player == respawnPlayer || player.GameCharacter == null || player.GameCharacter.IsDead())
				{
					continue;
				}
				float magnitude = (playerStarts[i].position - player.GameCharacter.position).magnitude;
				if (!(magnitude >= 30f))
				{
					float num2 = 30f - magnitude;
					dictionary[i] += num2 * num2;
				}
			}
			if (dictionary[i] == 0f)
			{
				num++;
			}
		}
		IOrderedEnumerable<KeyValuePair<int, float>> orderedEnumerable = from x in dictionary
			orderby x.Value
			select x;
		if (num > 1)
		{
			int index = UnityEngine.Random.Range(0, num);
			b = (byte)orderedEnumerable.ElementAt(index).Key;
		}
		else
		{
			b = (byte)orderedEnumerable.First().Key;
		}
		recentResurrectIndex[0] = b;
		recentResurrectTime[0] = DateTime.Now;
		return b;
	}

	/// <summary>
	/// Same scoring as the FFA chooser, but only living teammates within 10 units count, and the
	/// last start of the player's team is blocked for 5 seconds.
	/// </summary>
	public byte GetPlayerStartIndex_Team_Random(Player respawnPlayer)
	{
		if (playerStarts == null || playerStarts.Count == 0)
		{
			return 0;
		}
		byte b = 0;
		BattleRoom battleRoom = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().BattleRoom;
		Dictionary<int, float> dictionary = new Dictionary<int, float>(playerStarts.Count);
		int num = 0;
		for (int i = 0; i < playerStarts.Count; i++)
		{
			dictionary.Add(i, 0f);
			if (i == recentResurrectIndex[respawnPlayer.TeamID] && (DateTime.Now - recentResurrectTime[respawnPlayer.TeamID]).TotalSeconds < 5.0)
			{
				dictionary[i] = float.MaxValue;
				continue;
			}
			for (int j = 0; j < battleRoom.Players.Count; j++)
			{
				Player player = battleRoom.Players[j];
				if (player == null || player == respawnPlayer || respawnPlayer.TeamID != player.TeamID || player.GameCharacter == null || player.GameCharacter.IsDead())
				{
					continue;
				}
				float magnitude = (playerStarts[i].position - player.GameCharacter.position).magnitude;
				if (!(magnitude >= 10f))
				{
					float num2 = 10f - magnitude;
					dictionary[i] += num2 * num2;
				}
			}
			if (dictionary[i] == 0f)
			{
				num++;
			}
		}
		IOrderedEnumerable<KeyValuePair<int, float>> orderedEnumerable = from x in dictionary
			orderby x.Value
			select x;
		if (num > 1)
		{
			int index = UnityEngine.Random.Range(0, num);
			b = (byte)orderedEnumerable.ElementAt(index).Key;
		}
		else
		{
			b = (byte)orderedEnumerable.First().Key;
		}
		recentResurrectIndex[respawnPlayer.TeamID] = b;
		recentResurrectTime[respawnPlayer.TeamID] = DateTime.Now;
		return b;
	}

	/// <summary>
	/// Seats are 1-based. In team play, seats above 5 fold onto the same range, so seat 7 becomes 2
	/// and reads index 1.
	/// </summary>
	public PlayerStart GetPlayerStart_MultiPlayGameStart(int seatIndex)
	{
		if (Util.IsTeamPlay())
		{
			int num = 5;
			if (seatIndex > num)
			{
				seatIndex -= num;
			}
		}
		return GetPlayerStart(seatIndex - 1);
	}

	/// <summary>
	/// Increments the kill count for factoryIndex, or adds a new entry starting at 1.
	/// </summary>
	public void WriteAttackTeamResult(int factoryIndex)
	{
		for (int i = 0; i < killResult.Count; i++)
		{
			if (killResult[i].factoryIndex == factoryIndex)
			{
				killResult[i].killCount++;
				return;
			}
		}
		KillResult result = new KillResult();
		result.factoryIndex = factoryIndex;
		result.killCount = 1;
		killResult.Add(result);
	}
}
