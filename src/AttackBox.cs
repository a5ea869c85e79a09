using UnityEngine;

/// <summary>
/// The trigger volume of a character's close attack: when it touches an enemy's hit box the owner
/// is told, so that its running skill can deal the hit.
/// </summary>
public class AttackBox : MonoBehaviour
{
	private GameCharacter _owner;

	public void Init(GameCharacter owner)
	{
		_owner = owner;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (_owner == null || _owner.IsDead())
			return;

		HitBox hitBox = other.GetComponent<HitBox>();
		if (hitBox == null || hitBox.OwnerActor == null || _owner.IsSameTeam(hitBox.OwnerActor))
			return;

		_owner.NotifyAttackBoxTouched(hitBox.OwnerActor, hitBox.eHitBoxType);
	}
}
