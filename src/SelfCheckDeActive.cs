using UnityEngine;

/// <summary>
/// Put on an object a skill places around its owner (a shield): the object switches itself off
/// when its time is up, when the owner dies or when the owner leaves its radius.
/// </summary>
public class SelfCheckDeActive : MonoBehaviour
{
	public float shieldRadius = 1f;

	private float _remainTime;
	private GameCharacter _owner;

	public void OnObjectActive(float activeTime, GameCharacter owner)
	{
		_remainTime = activeTime;
		_owner = owner;
	}

	private void Update()
	{
		_remainTime -= Time.deltaTime;
		bool bOwnerGone = _owner == null || _owner.IsDead() || (_owner.position - transform.position).sqrMagnitude > shieldRadius * shieldRadius;
		if (_remainTime <= 0f || bOwnerGone)
			gameObject.SetActive(false);
	}
}
