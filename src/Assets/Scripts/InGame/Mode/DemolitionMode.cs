/*
 * Runs a host-driven round state machine: Ready, Countdown, Playing, Ended. Only the host checks
 * timers, bombs and team survival. It sends each transition as a P2P message and then applies it
 * locally, while the other peers apply it when the message arrives. Scores live in Info.teamInfos.
 * After each round result, the host either starts the next round or ends the match once a team
 * reaches WinRoundCount. Bomb sites come from the level, and each site's array index is the id
 * sent over the network.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.InGame.Mode
{
	/// <summary>
	/// Rounds of attack and defence: team A plants the bomb on a site, team B defends or defuses.
	/// The host runs the rounds and tells the others; the first team to win WinRoundCount rounds
	/// wins the match.
	/// </summary>
	public class DemolitionMode : Mode
	{
		/// <summary>
		/// Why a round ended, in the order the round result window shows the reasons.
		/// </summary>
		public enum eRoundResult
		{
			BombExplosion,
			BombDefuse,
			AllDead,
			TimeOver
		}

		private enum eRoundState
		{
			Ready,
			Countdown,
			Playing,
			Ended
		}

		public const int WinRoundCount = 3;
		public const float CountdownTime = 5f;
		public const float RoundTime = 90f;
		public const float FuseTime = 40f;
		public const float RoundResultTime = 3f;

		private eRoundState _state = eRoundState.Ready;
		private float _stateTime;
		/// <summary>
		/// Stays empty unless Initialize finds the level's list, so a level without sites never
		/// ends a round through a bomb.
		/// </summary>
		private DemolitionBomb[] _bombs = new DemolitionBomb[0];

		public int Round { get; private set; }

		public bool IsRoundPlaying
		{
			get { return _state == eRoundState.Playing; }
		}

		public override void Initialize()
		{
			base.Initialize();
			LevelInfo level = Info != null ? Info.GetLevelInfo() : null;
			if (level != null && level.demolitionBombList != null)
				_bombs = level.demolitionBombList;
			for (int i = 0; i < _bombs.Length; ++i)
				_bombs[i].Id = i;
			if (GameUI.instance != null)
			{
				GameUI.instance.UIWnd_SetRound(0);
				GameUI.instance.UIWnd_SetScore(0, 0);
			}
		}

		public override void GameStart()
		{
			base.GameStart();
			// Only the host starts the first round; peers stay in Ready until the round-init
			// message arrives.
			if (!Util.IsHost())
				return;
			NetUtil.OnSendP2P_DEMMODE_GAME_START();
			_HostRoundInit();
		}

		public bool IsAlreadyBombInstalled()
		{
			foreach (DemolitionBomb bomb in _bombs)
			{
				if (bomb.IsBombInstalled())
					return true;
			}
			return false;
		}

		protected override void Update()
		{
			base.Update();
			if (IsGameEnd || _state == eRoundState.Ready)
				return;
			_stateTime += UnityEngine.Time.deltaTime;
			switch (_state)
			{
				case eRoundState.Countdown:
					if (GameUI.instance != null)
						GameUI.instance.UIWnd_SetCountdownTime(CountdownTime - _stateTime);
					// Peers only display the countdown, which can go below zero while they wait;
					// the host ends it and announces the start.
					if (Util.IsHost() && _stateTime >= CountdownTime)
					{
						NetUtil.OnSendP2P_DEMMODE_ROUND_START();
						_RoundStart();
					}
					break;
				case eRoundState.Playing:
					if (Util.IsHost())
						_HostCheckRoundEnd();
					break;
				case eRoundState.Ended:
					if (Util.IsHost() && _stateTime >= RoundResultTime)
						_HostNextRound();
					break;
			}
		}

		private void _HostCheckRoundEnd()
		{
			foreach (DemolitionBomb bomb in _bombs)
			{
				// An explosion is checked before every other result. The fuse is measured by
				// Time.time since planting, not by the round time.
				if (bomb.IsBombInstalled() && UnityEngine.Time.time - bomb.InstalledTime >= FuseTime)
				{
					_HostRoundEnd(ETeam.A, eRoundResult.BombExplosion, bomb.Id);
					return;
				}
			}
			bool bInstalled = IsAlreadyBombInstalled();
			// While a bomb is planted, neither the round time nor the attackers' deaths end the
			// round, but a fully dead defending team does at any time. If both teams are dead and
			// no bomb is planted, team B wins because its check comes first.
			if (!bInstalled && _stateTime >= RoundTime)
				_HostRoundEnd(ETeam.B, eRoundResult.TimeOver, -1);
			else if (!bInstalled && !_IsTeamAlive((int)ETeam.A))
				_HostRoundEnd(ETeam.B, eRoundResult.AllDead, -1);
			else if (!_IsTeamAlive((int)ETeam.B))
				_HostRoundEnd(ETeam.A, eRoundResult.AllDead, -1);
		}

		private bool _IsTeamAlive(int teamID)
		{
			foreach (Player player in Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayers(teamID, true))
			{
				// A team with no players counts as dead.
				if (!player.GameCharacter.IsDead())
					return true;
			}
			return false;
		}

		private void _HostRoundInit()
		{
			NetUtil.OnSendP2P_DEMMODE_ROUND_INIT();
			_RoundInit();
		}

		private void _HostRoundEnd(ETeam winTeam, eRoundResult result, int bombId)
		{
			NetUtil.OnSendP2P_DEMMODE_ROUND_END(winTeam, result, bombId);
			_RoundEnd((byte)winTeam, result, bombId);
		}

		private void _HostNextRound()
		{
			for (int team = 0; team < 2; ++team)
			{
				// This runs after the result has shown for RoundResultTime. Team 0 is checked
				// first, although only one team's score rises per round.
				if (Info.teamInfos[team].TeamScore >= WinRoundCount)
				{
					NetUtil.OnSendP2P_DEMMODE_GAME_END((ETeam)team);
					OnRecvP2P_GameEnd((byte)team);
					return;
				}
			}
			_HostRoundInit();
		}

		// Every player comes back at a start of its team, the sites are cleared and the countdown runs.
		private void _RoundInit()
		{
			++Round;
			_state = eRoundState.Countdown;
			_stateTime = 0f;
			foreach (DemolitionBomb bomb in _bombs)
				bomb.ResetBomb();
			foreach (Player player in Core.Singleton.Get<GameRegistry>().BattleRoom.Players)
			{
				CharacterHuman human = player.GameCharacter as CharacterHuman;
				if (human != null && human.IsDead())
					human.Resurrect(Info.teamInfos[player.TeamID].GetPlayerStart_MultiPlayGameStart(player.SeatIndex), true);
			}
			Util.EnableMyPlayerInput(false);
			if (GameUI.instance != null)
			{
				GameUI.instance.UIWnd_ShowRoundResult(false, 0, eRoundResult.TimeOver);
				GameUI.instance.UIWnd_SetRound(Round);
				GameUI.instance.UIWnd_ShowCountdown(true);
			}
		}

		private void _RoundStart()
		{
			_state = eRoundState.Playing;
			_stateTime = 0f;
			Util.EnableMyPlayerInput(true);
			if (GameUI.instance != null)
				GameUI.instance.UIWnd_ShowCountdown(false);
		}

		private void _RoundEnd(byte winTeam, eRoundResult result, int bombId)
		{
			// This guard ends a round only once, so a defuse acknowledged right after another
			// ending doesn't score twice.
			if (_state == eRoundState.Ended)
				return;
			_state = eRoundState.Ended;
			_stateTime = 0f;
			if (result == eRoundResult.BombExplosion && bombId >= 0 && bombId < _bombs.Length)
				_bombs[bombId].Explode();
			Info.teamInfos[winTeam].TeamScore++;
			if (GameUI.instance != null)
			{
				GameUI.instance.UIWnd_ShowRoundResult(true, winTeam, result);
				GameUI.instance.UIWnd_SetScore(Info.teamInfos[0].TeamScore, Info.teamInfos[1].TeamScore);
			}
		}

		private DemolitionBomb _FindBomb(int bombId)
		{
			return bombId >= 0 && bombId < _bombs.Length ? _bombs[bombId] : null;
		}

		public void OnRecvP2P_RoundInit()
		{
			// The host applies these transitions itself when it sends them, so only peers act on
			// the messages.
			if (!Util.IsHost())
				_RoundInit();
		}

		public void OnRecvP2P_RoundStart()
		{
			if (!Util.IsHost())
				_RoundStart();
		}

		public void OnRecvP2P_RoundEnd(byte winTeam, byte roundEndReason, byte bombId)
		{
			if (!Util.IsHost())
				_RoundEnd(winTeam, (eRoundResult)roundEndReason, bombId);
		}

		public void OnRecvP2P_GameEnd(byte winTeam)
		{
			// The game end is applied once; any later message is ignored.
			if (IsGameEnd)
				return;
			eResult result = Util.IsWinTeam((ETeam)winTeam) ? eResult.Win : eResult.Lose;
			_GameEnd(result);
			GameEnd(result, false);
			Util.PauseAllAI();
			Util.EnableMyPlayerInput(false);
			if (Scene != null)
				Scene.ProcessGameResult_DemolitionMode(winTeam);
		}

		// On the host: an attacker plants on a free site, a defender defuses a planted one.
		public void OnRecvP2P_BombInteractionReq(byte bombId, Player sender)
		{
			DemolitionBomb bomb = _FindBomb(bombId);
			if (bomb == null || sender == null || !IsRoundPlaying)
				return;
			bool bOffence = Util.IsOffenceTeam(sender);
			// The request is rejected when an attacker targets a planted site, when a defender
			// targets an empty one, or when an attacker tries to plant a second bomb.
			if (bOffence == bomb.IsBombInstalled() || (bOffence && IsAlreadyBombInstalled()))
				return;
			// The host broadcasts the outcome, then applies it through the same handler the peers
			// use.
			NetUtil.OnSendP2P_DEMMODE_BOMB_INTERACTION_ACK(bombId, bOffence);
			OnRecvP2P_BombInteractionAck(sender, bombId, bOffence);
		}

		public void OnRecvP2P_BombInteractionAck(Player sender, byte bombId, bool bInstall)
		{
			DemolitionBomb bomb = _FindBomb(bombId);
			if (bomb == null || bomb.IsBombInstalled() == bInstall)
				return;
			bomb.SetInstalled(bInstall);
			// A defuse ends the round in team B's favour, and only the host ends it; a plant just
			// marks the site.
			if (!bInstall && Util.IsHost())
				_HostRoundEnd(ETeam.B, eRoundResult.BombDefuse, bombId);
		}
	}
}
