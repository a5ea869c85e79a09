/// <summary>
/// The physics layers the match's ray tests look at, and masks made from them. The numbers are
/// those of the project's layer names: Floor (the ground), LevelObject, CharacterHitBox,
/// ProjectileHitBox and DemolitionBomb.
/// </summary>
public static class GameRayCheckLayer
{
	public const int GroundLayer = 10;
	public const int LevelObjectLayer = 11;
	public const int CharacterHitBoxLayer = 9;
	public const int ProjectileHitBoxLayer = 13;
	// A layer index, shifted by its callers.
	public const int DemolitionBombLayerMask = 14;

	public const int GroundLayerMask = 1 << GroundLayer;
	public const int DefaulWeaponInstantHitMask = (1 << GroundLayer) | (1 << LevelObjectLayer) | (1 << CharacterHitBoxLayer) | (1 << ProjectileHitBoxLayer);
}
