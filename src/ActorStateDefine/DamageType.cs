namespace ActorStateDefine
{
	/// <summary>
	/// Damage type bands: types above Normal come from explosions and hazards rather than plain shots.
	/// </summary>
	public static class DamageType
	{
		public const EDamageType Normal = EDamageType.Bullet;
	}
}
