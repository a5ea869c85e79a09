using UnityEngine;

/// <summary>
/// One hit as it is worked out and sent: who dealt it with what, where it landed and how much it took.
/// DamageFlag bit 1 marks a critical hit, bit 2 a weak point.
/// </summary>
public class DamageInstance
{
	public GameActor attackerTop;
	public GameActor attackerWeapon;
	public GameActor attackerProjectile;
	public EDamageType eDamageType;
	public EHitBox eHitBoxAttacked = EHitBox.None;
	public HitBox hitBox;
	public byte DamageFlag;
	public float fDamageAmount;
	public float fCurrentHealth;
	public int Seed;
	public Vector3 vHitPosition;
	public Vector3 vHitNormal;

	public bool IsHitWeakPoint()
	{
		return (DamageFlag & 2) != 0;
	}
}
