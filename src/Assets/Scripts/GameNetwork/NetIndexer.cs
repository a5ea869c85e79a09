/*
 * Holds one NetContent per session type in a two-slot array indexed by the enum's integer value.
 */
namespace Assets.Scripts.GameNetwork {
	using UnityEngine;
	using Cores;
	using Cores.Networks;

	public class NetIndexer {
		NetContent[] _contents = new NetContent[2];


		public NetContent this [NetManager.eSessionType sessionType] {
			get  {
				// Any session type whose integer is outside 0 to 1 throws
				// IndexOutOfRangeException.
				return _contents[(int)sessionType];
			}
			set {			
				_contents[(int)sessionType]=value;
			}	
		}
	}
}
