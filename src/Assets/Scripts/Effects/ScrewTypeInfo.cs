using System;
using UnityEngine;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// A projectile's spiral flight: the circle's set speed, size, growth and largest size, and the
	/// running values of one flight (centre, axes, direction of turn).
	/// </summary>
	[Serializable]
	public struct ScrewTypeInfo
	{
		public float screwTypeCircleSpeed;
		public float screwTypeCircleSize;
		public float screwTypeCircleGrowSpeed;
		public float screwTypeCircleSizeMax;

		[NonSerialized]
		public float screwCircleSpeed;
		[NonSerialized]
		public float screwCircleSize;
		[NonSerialized]
		public float screwCircleGrowSpeed;
		[NonSerialized]
		public int screwDirection;
		[NonSerialized]
		public Vector3 screwTypeMovePosition;
		[NonSerialized]
		public Vector3 screwRight;
		[NonSerialized]
		public Vector3 screwUp;
	}
}
