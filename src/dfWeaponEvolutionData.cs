/*
 * Weapon evolution table row. SecureInit copies use_count into the Inspector-hidden obscured
 * use_count_s, which then holds the value use_count had at that call.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class dfWeaponEvolutionData : dfFactoryItemBase
{
	public int itemid;
	public int gun_star;
	public int limit_level;
	public int evolve_cost;
	public int use_count;
	public int use_itemid;
	public int use_gun_star;
	public int all_pass_itemid;
	public int all_pass_itemid2;

    [UnityEngine.HideInInspector]
    public ObscuredInt use_count_s;

    public override void SecureInit()
    {
        use_count_s = use_count;
    }
}
