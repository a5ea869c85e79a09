/*
 * Tracks one timed run at a time. SetStartTime resets the kill count and the start time.
 * SetTrainingDeathEvent counts kills only while a run is going. SetStop freezes the elapsed time.
 * Kills are copied into Info.EnemyKillCount and the UI, and Update refreshes the displayed time
 * every frame while the run lasts.
 */
using UnityEngine;

namespace Assets.Scripts.InGame.Mode
{
	/// <summary>
	/// The training range: the player starts and stops a timed run, and every dummy destroyed
	/// while it runs counts.
	/// </summary>
	public class TrainingMode : Mode
	{
		private float _startTime;
		private float _elapsed;
		private int _killCount;

		public bool IsTimeStart { get; private set; }

		public override void Initialize()
		{
			base.Initialize();
			if (GameUI.instance == null)
				return;
			GameUI.instance.SetShowGameUI_TrainingModeScore(true);
			GameUI.instance.SetGameUI_TrainingModeScore(0);
			if (Info != null)
				GameUI.instance.SetGameUI_TrainingModeGoalScore(Info.GoalEnemyKillCount);
			GameUI.instance.ReSetGameUI_TrainingStartButton();
			GameUI.instance.SetTime_TrainingMode(0f);
		}

		public void SetStartTime()
		{
			IsTimeStart = true;
			_startTime = UnityEngine.Time.time;
			_elapsed = 0f;
			_killCount = 0;
			if (Info != null)
				Info.EnemyKillCount = 0;
			if (GameUI.instance != null)
			{
				GameUI.instance.SetGameUI_TrainingWaitingCount();
				GameUI.instance.SetGameUI_TrainingStartButtonPress(false);
				GameUI.instance.SetGameUI_TrainingModeScore(0);
			}
		}

		public void SetStop()
		{
			// Stopping when no run is going keeps the previous elapsed time.
			if (IsTimeStart)
				_elapsed = UnityEngine.Time.time - _startTime;
			IsTimeStart = false;
			if (GameUI.instance != null)
				GameUI.instance.ReSetGameUI_TrainingStartButton();
		}

		public float GetRoundProgressTime()
		{
			// While running this is the live time; otherwise it is the frozen value. For example,
			// a run started at 10 s and stopped at 25 s gives 15 until the next start.
			return IsTimeStart ? UnityEngine.Time.time - _startTime : _elapsed;
		}

		public int GetKillCount()
		{
			return _killCount;
		}

		// A dummy went down.
		public void SetTrainingDeathEvent()
		{
			// Kills outside a run are ignored, so dummies destroyed before the start don't count.
			if (!IsTimeStart)
				return;
			++_killCount;
			if (Info != null)
				Info.EnemyKillCount = _killCount;
			if (GameUI.instance != null)
				GameUI.instance.SetGameUI_TrainingModeScore(_killCount);
		}

		protected override void Update()
		{
			base.Update();
			if (IsTimeStart && GameUI.instance != null)
				GameUI.instance.SetTime_TrainingMode(GetRoundProgressTime());
		}
	}
}
