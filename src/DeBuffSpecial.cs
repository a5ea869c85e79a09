using System;

/// <summary>
/// A slowing/weakening debuff a hit leaves: how much movement and attack drop, and for how long.
/// </summary>
[Serializable]
public class DeBuffSpecial
{
	public float debuffMovingRate;
	public float debuffOffenceRate;
	public float durationTime;
}
