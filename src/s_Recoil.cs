/*
 * Serializable recoil settings: an enable flag, force and limit values, decrease values, and an
 * acceleration AnimationCurve.
 */
using UnityEngine;

[System.Serializable]
public struct s_Recoil
{
	public bool enable;
	public float increaseForce;
	public float maxIncrease;
	public float decValue;
	public float decAccelTime;
	public AnimationCurve accelCurve;
}
