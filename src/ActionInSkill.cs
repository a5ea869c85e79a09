using System;
using UnityEngine;

/// <summary>
/// One step of a skill: the animator state it plays and what ends it (its duration, the end of the
/// animation, or a number of spawned projectiles).
/// </summary>
[Serializable]
public class ActionInSkill
{
	public enum ActionEndCondtion
	{
		Duration,
		AnimEnd,
		ProjectileCount,
	}

	public string ActionName = string.Empty;
	public float ActionDuration;
	public ActionEndCondtion eEndCondtion = ActionEndCondtion.Duration;
	public string AnimatorState = string.Empty;
	public int LayerIndex;
	public float fadeTime = 0.1f;
	public int ProjectileCount = 1;

	[NonSerialized]
	public float currentActionTime;

	[NonSerialized]
	private Animator _animator;
	[NonSerialized]
	private int _animStateHash;

	public void Init(Animator animator)
	{
		_animator = animator;
		_animStateHash = string.IsNullOrEmpty(AnimatorState) ? 0 : Animator.StringToHash(AnimatorState);
	}

	public void EnterAction()
	{
		currentActionTime = 0.0f;
		if (_animator != null && _animStateHash != 0)
			_animator.CrossFade(_animStateHash, fadeTime, LayerIndex);
	}

	public void ExitAction()
	{
		currentActionTime = 0.0f;
	}

	/// <summary>
	/// True once the action's state has played through, or when it has no state of its own.
	/// </summary>
	public bool IsAnimEnd()
	{
		if (_animator == null || _animStateHash == 0)
			return true;
		AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(LayerIndex);
		return info.nameHash != _animStateHash || info.normalizedTime >= 1.0f;
	}

	public bool ProjectileSpawnCheck(int spawnedCount)
	{
		return spawnedCount >= ProjectileCount;
	}
}
