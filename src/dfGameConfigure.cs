using System;

/// <summary>
/// Game-wide settings; row 0 holds the damage ratio of each hit box type.
/// </summary>
[Serializable]
public class dfGameConfigure : dfFactoryItemBase
{
	public HitBoxRatio[] hitboxRatio = new HitBoxRatio[] { };
}
