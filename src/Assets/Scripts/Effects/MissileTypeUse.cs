using System;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// How a guided missile climbs before it falls on its target: the launch angle and the height
	/// band of its path, and the path mover of the current flight.
	/// </summary>
	[Serializable]
	public struct MissileTypeUse
	{
		public float fFreeFlyAngle;
		public float fMinHeight;
		public float fMaxHeight;

		[NonSerialized]
		public MoveByMakePath pathTween;
	}
}
