using UnityEngine;

/// <summary>
/// A character's ragdoll: the rigid bodies of its bones. Switched on, the animator stops and the
/// bones fall, pushed away from the last hit; on resurrection the bones return to the pose they had
/// at start and the animator takes over again.
/// </summary>
public class PlayerRagdoll : MonoBehaviour
{
	public float hitImpulse = 5.0f;
	[HideInInspector]
	public DamageInstance dmgInstance;

	private CharacterHuman _owner;
	private Rigidbody[] _bodies = new Rigidbody[0];
	private Transform[] _bones = new Transform[0];
	private Vector3[] _bonePositions = new Vector3[0];
	private Quaternion[] _boneRotations = new Quaternion[0];
	private bool _deadOccurred;

	public void InitialPlayerRagdoll(CharacterHuman owner)
	{
		_owner = owner;
		_bodies = GetComponentsInChildren<Rigidbody>();
		_bones = new Transform[_bodies.Length];
		_bonePositions = new Vector3[_bodies.Length];
		_boneRotations = new Quaternion[_bodies.Length];
		for (int i = 0; i < _bodies.Length; i++)
		{
			_bones[i] = _bodies[i].transform;
			_bonePositions[i] = _bones[i].localPosition;
			_boneRotations[i] = _bones[i].localRotation;
		}
		SetRagDoll(false);
	}

	/// <summary>
	/// Marks the death, so the next ragdoll start gets the hit's push.
	/// </summary>
	public void DeadOccur()
	{
		_deadOccurred = true;
	}

	public void SetRagDoll(bool bOn)
	{
		if (_owner != null && _owner.Animator != null)
			_owner.Animator.enabled = !bOn;

		Vector3 push = Vector3.zero;
		if (bOn && _deadOccurred && dmgInstance != null)
			push = -dmgInstance.vHitNormal.normalized * hitImpulse;

		for (int i = 0; i < _bodies.Length; i++)
		{
			if (_bodies[i].gameObject == gameObject)
				continue;
			_bodies[i].isKinematic = !bOn;
			_bodies[i].velocity = bOn ? push : Vector3.zero;
		}
	}

	public void Resurrect()
	{
		SetRagDoll(false);
		for (int i = 0; i < _bones.Length; i++)
		{
			_bones[i].localPosition = _bonePositions[i];
			_bones[i].localRotation = _boneRotations[i];
		}
		dmgInstance = null;
		_deadOccurred = false;
	}
}
