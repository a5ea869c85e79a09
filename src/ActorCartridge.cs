/// <summary>
/// A cartridge (weapon mod chip) carried into a match, with the abilities it gives.
/// </summary>
public class ActorCartridge
{
	public int factoryIndex;
	public int level;
	public Ability[] cartridgeAbilities = new Ability[0];
}
