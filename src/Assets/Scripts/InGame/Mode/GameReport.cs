using System;
using System.Collections.Generic;

namespace Assets.Scripts.InGame.Mode
{
	/// <summary>
	/// What the local player did in the match, counted per achievement type. Death and assist
	/// arrive as running totals, combo as the combo just reached; the rest arrive one at a time.
	/// CheckAllAchievements keeps the best of every count, and the gold the match adds is worked
	/// out from those best values.
	/// </summary>
	public class GameReport
	{
		// Gold per counted achievement, in the order of dfAchievements.eType.
		private static readonly int[] _goldPerCount = { 10, 0, 5, 5, 2, 5, 5, 0, 0 };

		private readonly Dictionary<dfAchievements.eType, int> _values = new Dictionary<dfAchievements.eType, int>();
		private readonly Dictionary<dfAchievements.eType, int> _best = new Dictionary<dfAchievements.eType, int>();

		public GameReport()
		{
			Init();
		}

		public void Init()
		{
			_values.Clear();
			_best.Clear();
			foreach (dfAchievements.eType type in Enum.GetValues(typeof(dfAchievements.eType)))
			{
				_values[type] = 0;
				_best[type] = 0;
			}
		}

		public void SetReport(dfAchievements.eType type, int value)
		{
			switch (type)
			{
				case dfAchievements.eType.Death:
				case dfAchievements.eType.Assist:
					_values[type] = value;
					break;
				case dfAchievements.eType.Combo:
					_values[type] = Math.Max(_values[type], value);
					break;
				default:
					_values[type] += value;
					break;
			}
		}

		public int GetReport(dfAchievements.eType type)
		{
			return Math.Max(_values[type], _best[type]);
		}

		// Starts a count again, e.g. the kill streak when the player dies.
		public void InitReport(dfAchievements.eType type)
		{
			_best[type] = Math.Max(_best[type], _values[type]);
			_values[type] = 0;
		}

		public void CheckAllAchievements()
		{
			foreach (dfAchievements.eType type in Enum.GetValues(typeof(dfAchievements.eType)))
				_best[type] = Math.Max(_best[type], _values[type]);
		}

		public int GetAddGolds()
		{
			int gold = 0;
			foreach (dfAchievements.eType type in Enum.GetValues(typeof(dfAchievements.eType)))
				gold += GetReport(type) * _goldPerCount[(int)type];
			return gold;
		}
	}
}
