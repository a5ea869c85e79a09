using System;

/// <summary>
/// Damage factor of one hit box type (head, body, arm, leg).
/// </summary>
[Serializable]
public class HitBoxRatio
{
	public float damageRatio = 1.0f;
}
