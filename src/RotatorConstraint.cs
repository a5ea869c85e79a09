using System;

/// <summary>
/// How far a view may turn from the body, in degrees: yaw left/right and pitch up/down.
/// </summary>
[Serializable]
public class RotatorConstraint
{
	public float PitchMin = -60.0f;
	public float PitchMax = 60.0f;
	public float YawMin = -90.0f;
	public float YawMax = 90.0f;

	public void CopyFrom(RotatorConstraint other)
	{
		PitchMin = other.PitchMin;
		PitchMax = other.PitchMax;
		YawMin = other.YawMin;
		YawMax = other.YawMax;
	}
}
