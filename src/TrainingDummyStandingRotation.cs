using UnityEngine;

/// <summary>
/// The pivot of a training dummy: it tips over backwards when the dummy is destroyed and stands
/// up again when it comes back.
/// </summary>
public class TrainingDummyStandingRotation : MonoBehaviour
{
	public Transform pivot;
	public float fallAngle = 90f;
	// Degrees per second.
	public float rotateSpeed = 180f;

	private float _angle;
	private float _targetAngle;
	private Quaternion _standRotation;

	private void Awake()
	{
		if (pivot == null)
			pivot = transform;
		_standRotation = pivot.localRotation;
	}

	public void FallBackward(bool bFall)
	{
		_targetAngle = bFall ? -fallAngle : 0f;
	}

	private void Update()
	{
		if (Mathf.Approximately(_angle, _targetAngle))
			return;
		_angle = Mathf.MoveTowards(_angle, _targetAngle, rotateSpeed * Time.deltaTime);
		pivot.localRotation = _standRotation * Quaternion.Euler(_angle, 0f, 0f);
	}
}
