/// <summary>
/// Damage types listed between the _ATTACK_DEFAULT and _ATTACK_SKILL members.
/// </summary>
public enum EDamageType
{
	_ATTACK_DEFAULT,
	Bullet,
	MeleeImpact,
	Grenade,
	Rocket,
	ObjectExplosion,
	Radiant,
	_ATTACK_SKILL
}
