using UnityEngine;

/// <summary>
/// A rotation to turn toward: the desired rotator and whether the turn is still going on.
/// </summary>
public class RotatorTarget
{
	public bool active;
	public Rotator rDesired = Rotator.zero;

	public Rotator toRotator
	{
		get { return rDesired; }
	}

	public void SetTarget(Vector3 direction, Vector3 up)
	{
		rDesired.FromLookDirection(direction, up);
		active = true;
	}

	public void SetTarget(Rotator target)
	{
		rDesired = target;
		active = true;
	}

	public void SetTargetEuler(Vector3 euler)
	{
		rDesired.FromEuler(euler);
		active = true;
	}

	public void RotateDelta(float pitchDelta, float yawDelta, float rollDelta)
	{
		rDesired.Rotate(pitchDelta, yawDelta, rollDelta);
	}

	public bool IsReached(Vector3 direction, float tolerance)
	{
		return Vector3.Angle(direction, rDesired.forward) <= tolerance;
	}

	public bool IsReached(Rotator current, float tolerance)
	{
		return current.Angle(rDesired) <= tolerance;
	}

	/// <summary>
	/// Turns the direction toward the target by at most maxDegrees.
	/// </summary>
	public Vector3 RotateVector(Vector3 direction, float maxDegrees)
	{
		return Vector3.RotateTowards(direction, rDesired.forward, maxDegrees * Mathf.Deg2Rad, 0.0f);
	}

	/// <summary>
	/// Turns the rotator toward the target by at most maxDegrees.
	/// </summary>
	public void RotateRotator(ref Rotator current, float maxDegrees)
	{
		current.FromQuaternion(Quaternion.RotateTowards(current.toQuaterion, rDesired.toQuaterion, maxDegrees));
	}
}
