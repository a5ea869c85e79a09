using UnityEngine;

namespace Assets.Scripts.SF
{
	/// <summary>
	/// Debug logs of the mission manager: Log for its own steps, LogComing for what it sends.
	/// </summary>
	public static class LogCustom
	{
		public static void Log(string message)
		{
			Debug.Log(message);
		}

		public static void LogComing(string message)
		{
			Debug.Log("-> " + message);
		}
	}
}
