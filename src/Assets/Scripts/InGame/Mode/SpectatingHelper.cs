using Assets.Scripts.Cores;
using Assets.Scripts.User;

namespace Assets.Scripts.InGame.Mode
{
	/// <summary>
	/// While the local player is dead the game camera follows another living character: the
	/// preferred one if it is alive, else the first living team mate, else anybody alive.
	/// </summary>
	public class SpectatingHelper
	{
		private static GameCharacter _target;

		public static bool IsSpectating { get; private set; }

		/// <summary>
		/// The character the camera shows: the one watched, or the local player's own.
		/// </summary>
		public static GameCharacter GetCameraTarget()
		{
			if (IsSpectating && _target != null)
				return _target;
			return Core.Singleton.Get<GameRegistry>().MyCharacter;
		}

		public static void Start(GameCharacter preferred)
		{
			GameCharacter target = preferred != null && !preferred.IsDead() ? preferred : FindTarget();
			if (target == null)
			{
				Stop();
				return;
			}
			_target = target;
			IsSpectating = true;
			SetCameraTarget(target);
		}

		public static void Stop()
		{
			if (!IsSpectating)
				return;
			IsSpectating = false;
			_target = null;
			SetCameraTarget(Core.Singleton.Get<GameRegistry>().MyCharacter);
		}

		private static GameCharacter FindTarget()
		{
			GameRegistry registry = Core.Singleton.Get<GameRegistry>();
			if (registry.BattleRoom == null || registry.MyPlayer == null)
				return null;
			GameCharacter other = null;
			foreach (Player player in registry.BattleRoom.Players)
			{
				if (player == registry.MyPlayer || player.GameCharacter == null || player.GameCharacter.IsDead())
					continue;
				if (player.TeamID == registry.MyPlayer.TeamID)
					return player.GameCharacter;
				if (other == null)
					other = player.GameCharacter;
			}
			return other;
		}

		private static void SetCameraTarget(GameCharacter target)
		{
			GameInfo info = GameEngine.instance != null ? GameEngine.instance.currentGameinfo : null;
			if (target != null && info != null && info.currentGameCamera != null)
				info.currentGameCamera.SetViewTarget(target.transform);
		}
	}
}
