/*
 * Euler rotation whose angles are wrapped into (-180, 180] by Normalize on every write made
 * through the constructor or the methods. Writing the public fields directly skips that wrapping.
 * Conversions go through Unity's Quaternion.Euler, and the From methods read back eulerAngles,
 * which Unity reports in 0..360, so Normalize brings them into range.
 */
using UnityEngine;

/// <summary>
/// A rotation as pitch, yaw and roll in degrees, each kept within -180..180.
/// </summary>
public struct Rotator
{
	public float Pitch;
	public float Yaw;
	public float Roll;

	public Rotator(float pitch, float yaw, float roll)
	{
		Pitch = Normalize(pitch);
		Yaw = Normalize(yaw);
		Roll = Normalize(roll);
	}

	public static Rotator zero
	{
		get { return new Rotator(0.0f, 0.0f, 0.0f); }
	}

	public Quaternion toQuaterion
	{
		get { return Quaternion.Euler(Pitch, Yaw, Roll); }
	}

	public Vector3 forward
	{
		get { return toQuaterion * Vector3.forward; }
	}

	public void FromEuler(Vector3 euler)
	{
		Pitch = Normalize(euler.x);
		Yaw = Normalize(euler.y);
		Roll = Normalize(euler.z);
	}

	public void FromQuaternion(Quaternion rotation)
	{
		FromEuler(rotation.eulerAngles);
	}

	public void FromLookDirection(Vector3 direction, Vector3 up)
	{
		// A near-zero direction leaves the rotation unchanged, because it has no look direction to
		// take.
		if (direction.sqrMagnitude < Vector3.kEpsilon)
			return;
		FromQuaternion(Quaternion.LookRotation(direction, up));
	}

	public void Rotate(float pitchDelta, float yawDelta, float rollDelta)
	{
		Pitch = Normalize(Pitch + pitchDelta);
		Yaw = Normalize(Yaw + yawDelta);
		Roll = Normalize(Roll + rollDelta);
	}

	/// <summary>
	/// Turns toward the direction by at most maxDegrees.
	/// </summary>
	public void RotateToward(Vector3 direction, float maxDegrees)
	{
		if (direction.sqrMagnitude < Vector3.kEpsilon)
			return;
		// The step is capped by RotateTowards: a target 90 degrees away with maxDegrees 10 turns
		// 10 degrees. World up is used as the up vector.
		FromQuaternion(Quaternion.RotateTowards(toQuaterion, Quaternion.LookRotation(direction, Vector3.up), maxDegrees));
	}

	public float Angle(Rotator other)
	{
		return Quaternion.Angle(toQuaterion, other.toQuaterion);
	}

	public static float Normalize(float angle)
	{
		// C# % keeps the sign. Traced: -370 gives -10; 540 gives 180, which stays; 270 becomes
		// -90; -180 becomes 180.
		angle %= 360.0f;
		if (angle > 180.0f)
			angle -= 360.0f;
		else if (angle <= -180.0f)
			angle += 360.0f;
		return angle;
	}
}
