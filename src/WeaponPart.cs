/// <summary>
/// A part fitted to a weapon at a level, with the abilities its row gives at that level.
/// </summary>
public class WeaponPart
{
	public dfWeaponPartInfo partInfo;
	public int level;
	public Ability[] partAbilities;

	public WeaponPart(dfWeaponPartInfo info, int level)
	{
		partInfo = info;
		this.level = level;
		partAbilities = info.GetAbilityValues(level);
	}
}
