using System;
using UnityEngine;

/// <summary>
/// A camera shake an explosion causes: strength, reach, duration and fall-off curve.
/// </summary>
[Serializable]
public class ShakeInformation
{
	public float shakeForce;
	public float shakeRange;
	public float shakeTime;
	public AnimationCurve shakeCurve;
}
