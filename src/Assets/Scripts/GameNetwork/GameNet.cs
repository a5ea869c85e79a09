using System.Diagnostics;
using Assets.Scripts.Net;

namespace Assets.Scripts.GameNetwork
{
	/// <summary>
	/// The game's connection to its lobby/game server: the address handed out by the web server,
	/// the TCP session, and the round-trip time of the last latency check.
	/// </summary>
	public class GameNet
	{
		readonly Stopwatch _latencyWatch = new Stopwatch();

		public GameNet()
		{
			TCP = new TCP();
		}

		public TCP TCP { get; private set; }

		public string IP { get; set; }

		public ushort Port { get; set; }

		/// <summary>
		/// Sent first in the lobby connect request.
		/// </summary>
		public ushort ProtocolVersion { get { return 1; } }

		/// <summary>
		/// Milliseconds between the last latency request and its answer.
		/// </summary>
		public int Latency { get; private set; }

		public void CheckLatency_Begin()
		{
			_latencyWatch.Restart();
		}

		public void CheckLatency_End()
		{
			if (_latencyWatch.IsRunning)
			{
				_latencyWatch.Stop();
				Latency = (int)_latencyWatch.ElapsedMilliseconds;
			}
		}
	}
}
