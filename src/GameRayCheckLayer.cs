/// <summary>
/// The physics layers the match's ray tests look at, and masks made from them.
/// </summary>
public static class GameRayCheckLayer
{
	public const int GroundLayer = 8;
	public const int LevelObjectLayer = 9;
	public const int CharacterHitBoxLayer = 10;
	public const int ProjectileHitBoxLayer = 11;
	// A layer index, shifted by its callers.
	public const int DemolitionBombLayerMask = 12;

	public const int GroundLayerMask = 1 << GroundLayer;
	public const int DefaulWeaponInstantHitMask = (1 << GroundLayer) | (1 << LevelObjectLayer) | (1 << CharacterHitBoxLayer) | (1 << ProjectileHitBoxLayer);
}
