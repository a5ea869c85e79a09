using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Scenes;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.InGame.Mode
{
	/// <summary>
	/// The rules of the match being played: it starts the match, keeps its clock, decides and
	/// records the result and ends the battle. The in-game scene adds the mode that fits the mode
	/// being played and gives it the play time.
	/// </summary>
	public class Mode : MonoBehaviour
	{
		/// <summary>
		/// The match clock. A play time of zero or less never runs out.
		/// </summary>
		public class TimeCondition
		{
			public delegate void EventTimeOver();

			private readonly EventTimeOver _onTimeOver;

			public TimeCondition(float playTime, EventTimeOver onTimeOver)
			{
				PlayTime = playTime;
				_onTimeOver = onTimeOver;
			}

			public float PlayTime { get; private set; }
			public float Elapsed { get; private set; }
			public bool IsRunning { get; private set; }
			public bool IsOver { get; private set; }
			// While set the clock stands still (the single-play pause).
			public bool Break { get; set; }

			public float Remain
			{
				get { return PlayTime > 0f ? Mathf.Max(PlayTime - Elapsed, 0f) : 0f; }
			}

			public void Start()
			{
				IsRunning = true;
			}

			public void Stop()
			{
				IsRunning = false;
			}

			// The server's remaining time replaces the local count.
			public void SyncTime(float remain)
			{
				Elapsed = Mathf.Max(PlayTime - remain, 0f);
			}

			public void Update(float timeDelta)
			{
				if (!IsRunning || Break || IsOver)
					return;
				Elapsed += timeDelta;
				if (PlayTime > 0f && Elapsed >= PlayTime)
				{
					Elapsed = PlayTime;
					IsOver = true;
					IsRunning = false;
					if (_onTimeOver != null)
						_onTimeOver();
				}
			}
		}

		private bool _battleEnded;

		public TimeCondition Time { get; private set; }
		public eResult GameResult { get; protected set; } = eResult.None;
		public bool IsGameStart { get; private set; }
		public bool IsGameEnd { get; private set; }

		protected InGameScene Scene
		{
			get { return Core.ScenePresenter as InGameScene; }
		}

		protected GameInfo Info
		{
			get { return GameEngine.instance != null ? GameEngine.instance.currentGameinfo : null; }
		}

		public void AddTimeCondition<T>(T condition) where T : TimeCondition
		{
			Time = condition;
		}

		public virtual void Initialize()
		{
			if (GameUI.instance != null)
				GameUI.instance.Initialize(Time != null ? Time.Remain : 0f);
		}

		public virtual void GameStart()
		{
			if (IsGameStart)
				return;
			IsGameStart = true;
			if (Time != null)
				Time.Start();
			InGameScene scene = Scene;
			if (scene != null)
			{
				scene.RegistEventListener();
				scene.StartEvent();
			}
		}

		protected virtual void Update()
		{
			if (Time == null || IsGameEnd)
				return;
			Time.Update(UnityEngine.Time.deltaTime);
			if (Time.PlayTime > 0f && GameUI.instance != null)
				GameUI.instance.UIWnd_SetTime(Time.Remain);
		}

		public void CallbackTimeover()
		{
			// A match on the game server ends with the server's result, asked for here; others end here.
			if (Util.IsMultiPlay() && !Util.IsNotConnectPlay())
			{
				NetUtil.OnSend_NG_GAMEEND_REQ((byte)(DecideTimeOverResult() == eResult.Win ? 1 : 0));
				return;
			}
			EndLocal(DecideTimeOverResult(), true);
		}

		/// <summary>
		/// The result when the clock runs out: whether the local player killed more than anybody else.
		/// </summary>
		protected virtual eResult DecideTimeOverResult()
		{
			GameRegistry registry = Core.Singleton.Get<GameRegistry>();
			Player me = registry.MyPlayer;
			CharacterHuman myCharacter = me != null ? me.GameCharacter as CharacterHuman : null;
			if (myCharacter == null || registry.BattleRoom == null)
				return eResult.Draw;
			int best = registry.BattleRoom.Players.Where(p => p != me && p.GameCharacter is CharacterHuman).Select(p => (int)((CharacterHuman)p.GameCharacter).kill).DefaultIfEmpty(0).Max();
			return myCharacter.kill > best ? eResult.Win : (myCharacter.kill < best ? eResult.Lose : eResult.Draw);
		}

		// Ends a match that no server ends: result, battle end, then the result page.
		protected void EndLocal(eResult result, bool bTimeOver)
		{
			_GameEnd(result);
			GameEnd(result, true, bTimeOver, false);
			Util.PauseAllAI();
			Util.EnableMyPlayerInput(false);
			if (GameUI.instance != null)
			{
				GameUI.instance.OnGameEnd_PlayEffect(null, Vector3.zero, 3f, false);
				GameUI.instance.ShowResultPage(true, result == eResult.Win);
			}
		}

		/// <summary>
		/// Records the result: the clock stops, everybody hears that the game ended and the game
		/// over window shows it.
		/// </summary>
		public virtual void _GameEnd(eResult result)
		{
			if (IsGameEnd)
				return;
			IsGameEnd = true;
			GameResult = result;
			if (Time != null)
				Time.Stop();
			SpectatingHelper.Stop();
			ActorEventListener.OnActorEvent(EActorEvent.GameEnd);
			if (GameUI.instance != null)
				GameUI.instance.UIWnd_ShowGameOver(true, result);
		}

		/// <summary>
		/// Ends the battle once; false when it has already been ended.
		/// </summary>
		public virtual bool GameEnd(eResult result, bool bGamePause, bool bTimeOver = false, bool bAllDeath = false)
		{
			if (_battleEnded)
				return false;
			_battleEnded = true;
			if (GameResult == eResult.None)
				GameResult = result;
			IsGameEnd = true;
			if (Time != null)
				Time.Stop();
			SpectatingHelper.Stop();
			InGameScene scene = Scene;
			if (scene != null)
				scene.EndBattle(bGamePause, bTimeOver, bAllDeath);
			return true;
		}

		/// <summary>
		/// Brings a dead player back at the start the server chose.
		/// </summary>
		public virtual void RespawnCharacter(uint netID, uint playerStartIndex)
		{
			Player player = Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayer(netID);
			CharacterHuman human = player != null ? player.GameCharacter as CharacterHuman : null;
			if (human == null || Info == null)
				return;
			// Individual play shares team 0's starts.
			int teamID = Util.IsIndividualPlay() ? 0 : player.TeamID;
			human.Resurrect(Info.teamInfos[teamID].GetPlayerStart((int)playerStartIndex), false);
		}

		// The local player died: watch the one who killed it, or anybody still fighting.
		public void StartSpectating()
		{
			GameRegistry registry = Core.Singleton.Get<GameRegistry>();
			GameCharacter me = registry.MyCharacter;
			Player killer = me != null && registry.BattleRoom != null ? registry.BattleRoom.GetPlayer(me.RevengeNetId) : null;
			SpectatingHelper.Start(killer != null ? killer.GameCharacter : null);
		}

		// Somebody died: if it was the one watched, move on to the next.
		public void CheckNextSpectating()
		{
			if (!SpectatingHelper.IsSpectating)
				return;
			GameCharacter target = SpectatingHelper.GetCameraTarget();
			if (target == null || target.IsDead())
				SpectatingHelper.Start(null);
		}

		public void StopSpectating()
		{
			SpectatingHelper.Stop();
		}
	}
}
