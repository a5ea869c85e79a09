/*
 * A buff that removes recoil from the current weapon while it lasts. It swaps in four default
 * Recoil entries at entry and restores the saved list at exit.
 */
using UnityEngine;
using System;

[Serializable]
public class dfSkillSteadyAim : dfSkillBuff
{
    /// <summary>
    /// The saved recoil list, plus the inventory index of the weapon that was changed. Exit
    /// restores that weapon even if the owner has since switched to another.
    /// </summary>
    private Recoil[] oldRecoilList;
    private int currWeaponIndex = -1;

    public dfSkillSteadyAim() : base()
    { }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);

        if (ownerCharacter != null && ownerCharacter.currentWeapon != null)
        {
            if (ownerCharacter != null && ownerCharacter.currentWeapon != null)
            {
                oldRecoilList = ownerCharacter.currentWeapon.recoilList;
                // Four new Recoil objects with default values replace the weapon's list.
                Recoil[] newRecoil = new Recoil[4];
                for (int i = 0; i < newRecoil.Length; i++)
                {
                    newRecoil[i] = new Recoil();
                    
                }
                ownerCharacter.currentWeapon.recoilList = newRecoil;
                currWeaponIndex = ownerCharacter.GetCurrWeaponIndex();
            }
        }
    }

    public override void ExitSkill()
    {
        try
        {
            // If no weapon was changed at entry, the index is still -1 and this lookup throws. The
            // empty catch swallows that and any other failure, so base.ExitSkill still runs.
            Weapon changeWeapon = ownerCharacter.InventoryManager.Inventories[currWeaponIndex] as Weapon;
            changeWeapon.recoilList = oldRecoilList;

            oldRecoilList = null;
            currWeaponIndex = -1;
        }
        catch { }
        base.ExitSkill();
    }
}
