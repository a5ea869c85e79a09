/// <summary>
/// A stand-in opponent of the practice matches (tagged "SwissTeam"): only the local player's
/// hit-scan and projectile shots damage it.
/// </summary>
public class CharacterBot : CharacterHuman
{
}
