using System;

/// <summary>
/// Damage over time a projectile leaves (flame or poison): the area, the share of the hit per tick,
/// the tick interval and how long it lasts.
/// </summary>
[Serializable]
public class DotDamageInfo
{
	public bool bDotDamage;
	public bool bPoison;
	public float dotDamageRange;
	public float dotDamageRatio;
	public float dotDamageTime;
	public float checkDotDamageIntervalTime = 1.0f;
	public float posionDuration;
	[NonSerialized]
	public float startDotDamageTime;
}
