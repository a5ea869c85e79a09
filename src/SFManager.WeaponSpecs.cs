/*
 * Builds display-ready weapon stat sheets and attack and defense scores for the lobby UI, reading
 * factory tables through GameFactory and player data through GameRegistry. The isn-based
 * GetWeaponSpec first picks whose data to read (own user or friend), maps the isn to an item code,
 * and loads the weapon and item records. It then formats the current-level stats into strings and,
 * for a preview with extra exp, the next-level stats too. The ExLevel variants read stats at a
 * level the caller gives. The itemcode variants describe shop items that are in no inventory. The
 * attack-point methods take the item code and level from GetWeaponSpec(isn) and scale a level
 * formula by a grade multiplier, while the defense-point methods combine character level with five
 * armor part levels, so the registry must hold the player data before any of these run.
 */
using System;
using System.Text;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores.Interfaces;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Network;
using Assets.Scripts.User;
using JsonFx.Json;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public partial class SFManager : Presenter,IInitializer 
{
    /// <summary>
    /// Maps an ability to how its value is shown: CriticalDagmageRatio, DamageReduceRatio,
    /// FinalDamageRatio, SkillCoolTimeReduce and ReloadSpeedReduce give Percent, and every other
    /// listed type gives Const.
    /// </summary>
    public EStateType GetAbilityState(EAbilityType type)
    {
        // The Const default also covers any enum value missing from the switch, so an ability with
        // no case is shown as a flat number rather than failing.
        EStateType eAbilityInfo = EStateType.Const;
        switch(type)
        {
        case EAbilityType.Armor:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.CriResist:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.Critical:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.CriticalDagmageRatio:
                eAbilityInfo = EStateType.Percent;
            break;
        case EAbilityType.Damage:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.DamageReduceRatio:
                eAbilityInfo = EStateType.Percent;
            break;
        case EAbilityType.ElementalDamageProb:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.ElementResist:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.FinalDamageRatio:
                eAbilityInfo = EStateType.Percent;
            break;
        case EAbilityType.FireRate:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.Health:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.PiercingRatio:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.SkillCoolTimeReduce:
                eAbilityInfo = EStateType.Percent;
            break;
        case EAbilityType.Speed:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.ItemDamagePower:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.MagazineAdd:
                eAbilityInfo = EStateType.Const;
            break;
        case EAbilityType.ReloadSpeedReduce:
                eAbilityInfo = EStateType.Percent;
            break;
        }
        return eAbilityInfo;
    }

    /// <summary>
    /// Gives the unit suffix to append to a value, so GetAbilityStateString(GetAbilityState(type))
    /// yields "%" for percent abilities and an empty string otherwise, including for any state not
    /// handled here.
    /// </summary>
    public string GetAbilityStateString(EStateType state)
    {
        switch(state)
        {
        case EStateType.Const:
            return string.Empty;
        case EStateType.Percent:
            return "%";
        }
        return string.Empty;
    }

    /// <summary>
    /// Fills a WeaponSpec for an owned weapon; addexp previews an exp gain, so the Next fields
    /// describe the weapon at exp + addexp while the plain fields describe it now. When the weapon
    /// or item record cannot be found, the spec comes back with itemcode still null, which
    /// GetWeaponAttPoint and GetWeaponAttPointManualPart treat as "not found" and score as 0.
    /// </summary>
    public WeaponSpec GetWeaponSpec(long isn,int addexp =0)
    {
        // Level cap for this sheet: at or above 5 the Next fields read "MAX", and maxlevel - 1 (4)
        // is passed to the left-exp lookup below.
        int maxlevel =5;

        User user = null;

        // Reads the friend's data only when a LobbyUI exists and is showing the friend page; with
        // no LobbyUI, as outside the lobby, the own user is used.
        if(LobbyUI.instance != null)
        {
            if(!LobbyUI.instance.isFriendPage)
            {
                user = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().User;
            }
            else
            {
                user = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().FriendUser;
            }                
        }
        else
        {
            user = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().User;
        }

        WeaponSpec weaponSpec = new WeaponSpec();

        // The item code comes from the chosen user's inventory, and both factory lookups below
        // depend on it.
        string itemCode = user.GetWeaponItemCodeFromIsn(isn);
        dfWeaponInfo weapon = ItemCodeToFactoryItem<dfWeaponInfo>(itemCode);

        if(weapon == null)
        {
            // Returning here leaves itemcode null, which the attack-point methods check.
            return weaponSpec;
        }

        dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(itemCode);
        if(info == null)
        {
            return weaponSpec;
        }

        if (info == null)
        {
            return weaponSpec;
        }

        // Only items whose usage type is P count as limited-time and get an end time read below.
        weaponSpec.isLimitedTime = info.usetype == dfItemInfo.EDurationType.P;

        // Find returns null when the inventory holds no entry with this isn, and reading enddate
        // then throws. This lookup reads the same user's inventory as the rest of the sheet, so a
        // friend's page reads the friend's inventory.
        if (weaponSpec.isLimitedTime)
            weaponSpec.endUseTime = user.WeaponInvenData.Find(_weapon => _weapon.isn == isn).enddate;

        // The grade is buy_limit; it also sets the cartridge slot count here and weaponChapter
        // further down.
        weaponSpec.weaponGrade = info.buy_limit;

        // Six slots is the fallback: grades 0 and 1 get 2, grade 2 gets 4, and any other grade,
        // such as 3, keeps 6.
        weaponSpec.weaponCartSlot = 6;

        if (weaponSpec.weaponGrade == 0)
            weaponSpec.weaponCartSlot = 2;
        else if (weaponSpec.weaponGrade == 1)
            weaponSpec.weaponCartSlot = 2;
        else if (weaponSpec.weaponGrade == 2)
            weaponSpec.weaponCartSlot = 4;

        // The array length equals the slot count, and each slot i holds whatever cartridge the
        // user has on this weapon at index i.
        weaponSpec.weaponCartIsn = new long[weaponSpec.weaponCartSlot];

        for(int i = 0; i < weaponSpec.weaponCartIsn.Length; i++)
        {
            weaponSpec.weaponCartIsn[i] = user.GetWeaponCartridgeFromIsn(isn,i);
        }


        if (info == null || weapon == null)
        {
            return weaponSpec;
        }

        weaponSpec.weaponName = weapon.WeaponName;

        // Sets a Korean type label and an icon name; all three cases use the same icon, and a
        // weapon type with no case leaves both fields null.
        switch(weapon.Status.eType)
        {
        case EWeaponType.Assault:
            weaponSpec.weaponType = "돌격소총";
            weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        case EWeaponType.Sniper:
            weaponSpec.weaponType = "저격소총";
            weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        case EWeaponType.Rocket:
            weaponSpec.weaponType = "로켓포";
             weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        }

        weaponSpec.weaponImage = info.spriteCode;

        int exp = user.GetWeaponExpFromIsn(isn);

        // The level is derived from the exp table of this weapon's exp type, so two weapons with
        // equal exp can sit at different levels.
        int currentlv = GetLevelFromExp(weapon.eExpType,exp);

        // With addexp 0 this equals currentlv, and the Next fields below then repeat the current
        // stats.
        int nextlv = GetLevelFromExp(weapon.eExpType, exp + addexp);

        // The damage is truncated to an int before formatting, so 123.9 becomes "123".
        weaponSpec.weaponDamage = ((int)weapon.GetDamageinfo(currentlv).fAbsoluteDamage).ToString();

        // weaponSpeed is FireRate times 60 with default formatting, while weaponFireRate below
        // holds the unscaled rate to one decimal; a FireRate of 10 gives "600" here and "10.0"
        // there.
        weaponSpec.weaponSpeed = (weapon.GetSatus(currentlv).FireRate * 60).ToString();
        
        int pierC = weapon.GetSatus(currentlv).Piercing;
        weaponSpec.weaponPiercing = pierC.ToString();
        
        // Ratios are stored as fractions and shown with one decimal, so 0.25 becomes "25.0%"; "N1"
        // also inserts the current culture's group separators.
        weaponSpec.weaponCriticalDamageRatio = (weapon.GetSatus(currentlv).CriticalDagmageRatio * 100).ToString("N1") + "%";
        weaponSpec.weaponFinalDamageRatio = (weapon.GetSatus(currentlv).FinalDamageRatio * 100).ToString("N1") + "%";

        int cri = weapon.GetSatus(currentlv).CriResist;
        weaponSpec.weaponCriRegist = cri.ToString();

        // Critical is stored in tenths of a percent: 155 becomes "15.5%", and because "0.##" drops
        // trailing zeros, 150 becomes "15%".
        weaponSpec.weaponCritical = (weapon.GetSatus(currentlv).Critical / 10f).ToString("0.##") + "%";

        int mag = weapon.GetSatus(currentlv).AmmoInMagazine;
        weaponSpec.weaponMagazine = mag.ToString();
        // Accuracy and recoil come from RecoilInfo, which is not indexed by level, so they match
        // across levels; a maxIncrease of 0.5 shows accuracy "1.5".
        weaponSpec.weaponAccuracy = (2f - weapon.RecoilInfo.spreadRecoil.maxIncrease).ToString("0.##");
        weaponSpec.weaponRecoilForce = (weapon.RecoilInfo.upRecoil.increaseForce).ToString();
        weaponSpec.weaponFireRate = ((float)(weapon.GetSatus(currentlv).FireRate)).ToString("N1").ToString();
        weaponSpec.weaponReloadSpeed = (weapon.GetSatus(currentlv).ReloadSpeed).ToString("0.##");

        // weaponLevel takes the level straight from exp; the clamp to maxlevel below changes only
        // the local used for the Next fields.
        weaponSpec.weaponLevel = currentlv.ToString();
        weaponSpec.weaponExp = exp.ToString();
        
        weaponSpec.weaponChapter = info.buy_limit.ToString();

        weaponSpec.weaponRate = GetWeaponRatingFromLevel(currentlv); 

        weaponSpec.weaponInfo = weapon;

        weaponSpec.isn = isn;
        weaponSpec.itemcode = itemCode;
        weaponSpec.weaponGunStar = user.GetWeaponGunStarFromIsn(isn);
        // A stored gun star of 0 is shown as 1 for owned weapons.
        if(weaponSpec.weaponGunStar == 0)
        {
            weaponSpec.weaponGunStar = 1;
        }
     
        // The gauge is the percentage within the current level, and left exp is looked up with 4
        // as the third argument; both are overwritten in the max-level branch.
        weaponSpec.weaponLevelGage = GetExpPercentFromExp(weapon.eExpType,exp);
        weaponSpec.weaponLeftExp = GetLeftExpFromExpTable(weapon.eExpType, exp, maxlevel - 1);

        // max
        if(currentlv >= maxlevel)
        {
            // At or beyond the cap the level is pinned to 5 and every Next stat repeats the
            // level-5 values, so the UI shows no change; the gauge is then forced full and left
            // exp to 0.
            currentlv = maxlevel;
            weaponSpec.maxLevel = true;

            weaponSpec.weaponNextExp = "MAX";
            weaponSpec.weaponNextDamage = ((int)weapon.GetDamageinfo(currentlv).fAbsoluteDamage).ToString();
            weaponSpec.weaponNextSpeed = (weapon.GetSatus(currentlv).FireRate * 60).ToString();
            int Nextpier = weapon.GetSatus(currentlv).Piercing;
            weaponSpec.weaponNextPiercing = Nextpier.ToString();
            weaponSpec.weaponNextCriticalDamageRatio = (weapon.GetSatus(currentlv).CriticalDagmageRatio * 100).ToString("N1") + "%";
            weaponSpec.weaponNextFinalDamageRatio = (weapon.GetSatus(currentlv).FinalDamageRatio * 100).ToString("N1") + "%";
            int NextCri = weapon.GetSatus(currentlv).CriResist;
            weaponSpec.weaponNextCriRegist = NextCri.ToString();
            weaponSpec.weaponNextCritical = (weapon.GetSatus(currentlv).Critical / 10f).ToString("0.##") + "%";
            int Next_mag = weapon.GetSatus(currentlv).AmmoInMagazine;
            weaponSpec.weaponNextMagazine = Next_mag.ToString();
            weaponSpec.weaponNextAccuracy = (2f - weapon.RecoilInfo.spreadRecoil.maxIncrease).ToString("0.##");
            weaponSpec.weaponNextRecoilForce = (weapon.RecoilInfo.upRecoil.increaseForce).ToString();
            weaponSpec.weaponNextFireRate = ((float)(weapon.GetSatus(currentlv).FireRate)).ToString("N1").ToString();
            weaponSpec.weaponNextReloadSpeed = (weapon.GetSatus(currentlv).ReloadSpeed).ToString("0.##");
            
            weaponSpec.weaponNextLevel = "MAX";
            weaponSpec.weaponNextLevelGage = 0;
            weaponSpec.weaponNextLeftExp = 0;

            // 스텟이 최대작 레벨이랑 다음 레벨이랑이 같은다
            weaponSpec.weaponLevelGage = 100;
            weaponSpec.weaponLeftExp = 0;

           
            // The next gun star is the current one plus one, capped at 8; 7 gives 8, and 8 or more
            // gives 8.
            if (weaponSpec.weaponGunStar < 8)
            {
                weaponSpec.weaponNextGunStar = weaponSpec.weaponGunStar + 1;
            }else
            {
                weaponSpec.weaponNextGunStar = 8;
            }
            
        }else
        {
            weaponSpec.maxLevel = false;
            // weaponNextExp is the total exp after the gain, not the exp still needed for the next
            // level.
            weaponSpec.weaponNextExp = (exp + addexp).ToString();
            weaponSpec.weaponNextDamage = ((int)weapon.GetDamageinfo(nextlv).fAbsoluteDamage).ToString();
            weaponSpec.weaponNextSpeed = (weapon.GetSatus(nextlv).FireRate * 60).ToString();
            int Nextpier = weapon.GetSatus(nextlv).Piercing;
            weaponSpec.weaponNextPiercing = Nextpier.ToString();
            weaponSpec.weaponNextCriticalDamageRatio = (weapon.GetSatus(nextlv).CriticalDagmageRatio * 100).ToString("N1") + "%";
            weaponSpec.weaponNextFinalDamageRatio = (weapon.GetSatus(nextlv).FinalDamageRatio * 100).ToString("N1") + "%";
            int NextCri = weapon.GetSatus(nextlv).CriResist;
            weaponSpec.weaponNextCriRegist = NextCri.ToString();
            weaponSpec.weaponNextCritical = (weapon.GetSatus(nextlv).Critical / 10f).ToString("0.##") + "%";
            int Next_mag = weapon.GetSatus(nextlv).AmmoInMagazine;
            weaponSpec.weaponNextMagazine = Next_mag.ToString();
            weaponSpec.weaponNextAccuracy = (2f - weapon.RecoilInfo.spreadRecoil.maxIncrease).ToString("0.##");
            weaponSpec.weaponNextRecoilForce = (weapon.RecoilInfo.upRecoil.increaseForce).ToString();
            weaponSpec.weaponNextFireRate = ((float)(weapon.GetSatus(nextlv).FireRate)).ToString("N1").ToString();
            weaponSpec.weaponNextReloadSpeed = (weapon.GetSatus(nextlv).ReloadSpeed).ToString("0.##");

     

            if (weaponSpec.weaponGunStar < 8)
            {
                weaponSpec.weaponNextGunStar = weaponSpec.weaponGunStar + 1;
            }else
            {
                weaponSpec.weaponNextGunStar = 8;
            }

            // If the preview reaches the cap, nextlv is pinned to 5 and the gauge shown full;
            // otherwise the gauge is the percentage within the previewed level.
            if (nextlv >= maxlevel)
            {
                nextlv = maxlevel;
                weaponSpec.weaponNextLevel = nextlv.ToString();
                weaponSpec.weaponNextLevelGage = 100;
            }else
            {
                weaponSpec.weaponNextLevel = nextlv.ToString();
                weaponSpec.weaponNextLevelGage = GetExpPercentFromExp(weapon.eExpType,exp + addexp);
            }
            // Counts 100 per level gained plus the new gauge, using nextlv after the clamp: from
            // level 2 to level 3 with a 40 gauge gives 140.
            weaponSpec.weaponNextLevelAllPercent = weaponSpec.weaponNextLevelGage + ((nextlv - currentlv) * 100);
            weaponSpec.weaponNextLeftExp = GetLeftExpFromExpTable(weapon.eExpType,exp + addexp);
        }

        // Skill data is optional: a missing skill returns the spec with every weapon field filled
        // and the skill fields left unset.
        dfSkillInfo skill = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(weapon.gunSkillInfo.skillFactoryIndex);

        if (skill == null)
        {
            return weaponSpec;
        }

        weaponSpec.skillIamge = weapon.gunSkillInfo.skillFactoryIndex.ToString();
        weaponSpec.skillName = skill.strRepresentName;
        // The skill shares the weapon's level string.
        weaponSpec.skillLevel = weaponSpec.weaponLevel;
        weaponSpec.skillDesc = skill.strDescription;
      
        return weaponSpec;
    }


    void SettingWeaponSpecLevel(long isn,WeaponSpec ws)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        
        int exp = user.GetWeaponExpFromIsn(isn);
    }

    /// <summary>
    /// Builds the current-stat part of the sheet at a caller-given level instead of the exp-derived
    /// one; it always reads the own user and fills no cartridge, gauge or Next fields.
    /// </summary>
    public WeaponSpec GetWeaponSpecForExLevel(long isn,int exLevel,bool manualPart = false)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        WeaponSpec weaponSpec = new WeaponSpec();

        string itemCode = user.GetWeaponItemCodeFromIsn(isn);
        dfWeaponInfo weapon = ItemCodeToFactoryItem<dfWeaponInfo>(itemCode);
        dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(itemCode);
        // Both records are checked together before anything is written, so a failed lookup returns
        // an empty spec with itemcode null.
        if (info == null || weapon == null)
        {
            return weaponSpec;
        }
        weaponSpec.weaponGrade = info.buy_limit;

        weaponSpec.isLimitedTime = info.usetype == dfItemInfo.EDurationType.P;

        if (weaponSpec.isLimitedTime)
            weaponSpec.endUseTime = Core.Singleton.Get<GameRegistry>().User.WeaponInvenData.Find(_weapon => _weapon.isn == isn).enddate;

        weaponSpec.weaponName = weapon.WeaponName;

        switch(weapon.Status.eType)
        {
        case EWeaponType.Assault:
            weaponSpec.weaponType = "돌격소총";
            weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        case EWeaponType.Sniper:
            weaponSpec.weaponType = "저격소총";
            weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        case EWeaponType.Rocket:
            weaponSpec.weaponType = "로켓포";
             weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        }

        weaponSpec.weaponImage = info.spriteCode;

        // The exp is still read from the inventory and shown as weaponExp, even though it does not
        // decide the level here.
        int exp = user.GetWeaponExpFromIsn(isn);

        // exLevel is used as given, with no clamp to the cap of 5 used in GetWeaponSpec.
        int currentlv = exLevel;

        weaponSpec.weaponDamage = ((int)weapon.GetDamageinfo(currentlv).fAbsoluteDamage).ToString();

        weaponSpec.weaponSpeed = (weapon.GetSatus(currentlv).FireRate * 60).ToString();
        
        int pierC = weapon.GetSatus(currentlv).Piercing;
        weaponSpec.weaponPiercing = pierC.ToString();
        
        weaponSpec.weaponCriticalDamageRatio = (weapon.GetSatus(currentlv).CriticalDagmageRatio * 100).ToString("N1") + "%";
        weaponSpec.weaponFinalDamageRatio = (weapon.GetSatus(currentlv).FinalDamageRatio * 100).ToString("N1") + "%";

        int cri = weapon.GetSatus(currentlv).CriResist;
        weaponSpec.weaponCriRegist = cri.ToString();

        weaponSpec.weaponCritical = (weapon.GetSatus(currentlv).Critical / 10f).ToString("0.##") + "%";

        int mag = weapon.GetSatus(currentlv).AmmoInMagazine;
        weaponSpec.weaponMagazine = mag.ToString();
        weaponSpec.weaponAccuracy = (2f - weapon.RecoilInfo.spreadRecoil.maxIncrease).ToString("0.##");
        weaponSpec.weaponRecoilForce = (weapon.RecoilInfo.upRecoil.increaseForce).ToString();
        weaponSpec.weaponFireRate = ((float)(weapon.GetSatus(currentlv).FireRate)).ToString("N1").ToString();
        weaponSpec.weaponReloadSpeed = (weapon.GetSatus(currentlv).ReloadSpeed).ToString("0.##");

        weaponSpec.weaponLevel = currentlv.ToString();
        weaponSpec.weaponExp = exp.ToString();
        
        weaponSpec.weaponChapter = info.buy_limit.ToString();

        weaponSpec.weaponRate = GetWeaponRatingFromLevel(currentlv); 

        weaponSpec.weaponInfo = weapon;

        weaponSpec.isn = isn;
        weaponSpec.itemcode = itemCode;
        weaponSpec.weaponGunStar = user.GetWeaponGunStarFromIsn(isn);

        if(weaponSpec.weaponGunStar == 0)
        {
            weaponSpec.weaponGunStar = 1;
        }
        
        dfSkillInfo skill = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(weapon.gunSkillInfo.skillFactoryIndex);

        if (skill == null)
        {
            return weaponSpec;
        }

        weaponSpec.skillIamge = weapon.gunSkillInfo.skillFactoryIndex.ToString();
        weaponSpec.skillName = skill.strRepresentName;
        weaponSpec.skillLevel = weaponSpec.weaponLevel;
        weaponSpec.skillDesc = skill.strDescription;
      
        return weaponSpec;
    }

    /// <summary>
    /// Describes a catalog item from its item code alone; the base stats come from the weapon's
    /// unleveled DamageInfo and Status, plus the top level and its damage. The item code must
    /// resolve to both a weapon and an item record; only a missing shop row or skill is handled.
    /// </summary>
    public WeaponSpec GetWeaponSpec(string itemcode)
    {
        WeaponSpec weaponSpec = new WeaponSpec();
        
        dfWeaponInfo weapon = ItemCodeToFactoryItem<dfWeaponInfo>(itemcode);
        dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(itemcode);

        // The shop id is the item code without its first two characters, parsed as an int, so a
        // code whose tail is 10025 looks up shop row 10025; Convert.ToInt32 throws if that tail is
        // not numeric.
        string itemid = itemcode.Remove(0,2);
        int intitemid = Convert.ToInt32(itemid);
        dfShopInfo shopinfo = Core.Presenter.Get<SFManager>().GetShopInfo(intitemid);
        if (shopinfo != null)
        {
            // Gun star comes from the shop row and stays 0 when there is none; unlike the
            // inventory variants, 0 is not raised to 1.
            weaponSpec.weaponGunStar = shopinfo.iGunStar;
        }else
        {
            weaponSpec.weaponGunStar = 0;
        }
        weaponSpec.itemcode = itemcode;
        weaponSpec.weaponName = weapon.WeaponName;
        weaponSpec.weaponGrade = info.buy_limit;

        weaponSpec.isLimitedTime = info.usetype == dfItemInfo.EDurationType.P;

        switch(weapon.Status.eType)
        {
        case EWeaponType.Assault:
            weaponSpec.weaponType = "돌격소총";
            weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        case EWeaponType.Sniper:
            weaponSpec.weaponType = "저격소총";
            weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        case EWeaponType.Rocket:
            weaponSpec.weaponType = "로켓포";
            weaponSpec.weaponTypeImage = "icon_ak47";
            break;
        }
        weaponSpec.weaponInfo = weapon;
        weaponSpec.weaponImage = info.spriteCode;
        weaponSpec.weaponDamage = ((int)weapon.DamageInfo.fAbsoluteDamage).ToString();
        weaponSpec.weaponSpeed = (weapon.Status.FireRate * 60).ToString();
        weaponSpec.weaponChapter = info.buy_limit.ToString();

        // The top level is the length of the per-level damage array, so 5 entries give "5" and the
        // damage at level 5, taken from fAbsoluteDamage_s.
        int maxLevel = weapon.upgradeInfo.lvDamageInfo.Length;
        weaponSpec.weaponMaxLevel = maxLevel.ToString();
        weaponSpec.weaponMaxDamage = weapon.GetDamageinfo(maxLevel).fAbsoluteDamage_s.ToString();

        dfSkillInfo skill = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(weapon.gunSkillInfo.skillFactoryIndex);

        if (skill == null)
        {
            return weaponSpec;
        }

        weaponSpec.skillIamge = weapon.gunSkillInfo.skillFactoryIndex.ToString();
        weaponSpec.skillName = skill.strRepresentName;
        weaponSpec.skillLevel = weaponSpec.weaponLevel;
        weaponSpec.skillDesc = skill.strDescription;


        return weaponSpec;
    }

    /// <summary>
    /// Combines the shop lookup of the itemcode variant with level-indexed stats at exLevel, so a
    /// catalog weapon can be previewed at any level.
    /// </summary>
    public WeaponSpec GetWeaponSpecForExLevel(string itemcode,int exLevel)
    {        
        WeaponSpec weaponSpec = new WeaponSpec();

        dfWeaponInfo weapon = ItemCodeToFactoryItem<dfWeaponInfo>(itemcode);
        dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(itemcode);

        string itemid = itemcode.Remove(0, 2);
        int intitemid = Convert.ToInt32(itemid);
        dfShopInfo shopinfo = Core.Presenter.Get<SFManager>().GetShopInfo(intitemid);
        
        if (shopinfo != null)
        {
            weaponSpec.weaponGunStar = shopinfo.iGunStar;
        }else
        {
            weaponSpec.weaponGunStar = 0;
        }
   
        weaponSpec.itemcode = itemcode;
        weaponSpec.weaponName = weapon.WeaponName;
        weaponSpec.weaponGrade = info.buy_limit;

        weaponSpec.isLimitedTime = info.usetype == dfItemInfo.EDurationType.P;

        switch (weapon.Status.eType)
        {
            case EWeaponType.Assault:
                weaponSpec.weaponType = "돌격소총";
                weaponSpec.weaponTypeImage = "icon_ak47";
                break;
            case EWeaponType.Sniper:
                weaponSpec.weaponType = "저격소총";
                weaponSpec.weaponTypeImage = "icon_ak47";
                break;
            case EWeaponType.Rocket:
                weaponSpec.weaponType = "로켓포";
                weaponSpec.weaponTypeImage = "icon_ak47";
                break;
        }

        weaponSpec.weaponInfo = weapon;
        weaponSpec.weaponImage = info.spriteCode;
        int currentlv = exLevel;
        // weaponLevel is set here, before the skill block, so skillLevel receives the level
        // string.
        weaponSpec.weaponLevel = currentlv.ToString();
        weaponSpec.weaponDamage = ((int)weapon.GetDamageinfo(currentlv).fAbsoluteDamage).ToString();
        weaponSpec.weaponSpeed = (weapon.GetSatus(currentlv).FireRate * 60).ToString();

        int pier = weapon.GetSatus(currentlv).Piercing;
        weaponSpec.weaponPiercing = pier.ToString();

        weaponSpec.weaponCriticalDamageRatio = (weapon.GetSatus(currentlv).CriticalDagmageRatio * 100).ToString("N1") + "%";
        weaponSpec.weaponFinalDamageRatio = (weapon.GetSatus(currentlv).FinalDamageRatio * 100).ToString("N1") + "%";
        int cri = weapon.GetSatus(currentlv).CriResist;
        weaponSpec.weaponCriRegist = cri.ToString();
        weaponSpec.weaponCritical = (weapon.GetSatus(currentlv).Critical / 10f).ToString("0.##") + "%";

        int mag = weapon.GetSatus(currentlv).AmmoInMagazine;
        weaponSpec.weaponMagazine = mag.ToString();
        weaponSpec.weaponAccuracy = (2f - weapon.RecoilInfo.spreadRecoil.maxIncrease).ToString("0.##");
        weaponSpec.weaponRecoilForce = (weapon.RecoilInfo.upRecoil.increaseForce).ToString();
        weaponSpec.weaponFireRate = ((float)(weapon.GetSatus(currentlv).FireRate)).ToString("N1").ToString();
        weaponSpec.weaponReloadSpeed = (weapon.GetSatus(currentlv).ReloadSpeed).ToString("0.##");

        weaponSpec.weaponChapter = info.buy_limit.ToString();

        int maxLevel = weapon.upgradeInfo.lvDamageInfo.Length;
        weaponSpec.weaponMaxLevel = maxLevel.ToString();
        weaponSpec.weaponMaxDamage = weapon.GetDamageinfo(maxLevel).fAbsoluteDamage_s.ToString();

        dfSkillInfo skill = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(weapon.gunSkillInfo.skillFactoryIndex);

        if (skill == null)
        {
            return weaponSpec;
        }

        weaponSpec.skillIamge = weapon.gunSkillInfo.skillFactoryIndex.ToString();
        weaponSpec.skillName = skill.strRepresentName;
        weaponSpec.skillLevel = weaponSpec.weaponLevel;
        weaponSpec.skillDesc = skill.strDescription;


        return weaponSpec;
    }
    
    /// <summary>
    /// 무기 파츠까지 고려된 포인트
    /// </summary>
    public float GetWeaponAttPointManualPart(long isn,int exlevel)
    {
        // Scores a weapon as if all five parts sat at the weapon's level, which reduces to rate ×
        // 62.5 × level; level 3 at grade 2 gives 1.05 × 187.5 = 196.875.
        float point = 0;

        // GetWeaponSpec follows the friend-page choice of user, and a null itemcode means the
        // weapon was not found, which scores 0.
        WeaponSpec ws = GetWeaponSpec(isn);

        if(ws.itemcode == null)
            return 0;

        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(ws.itemcode);

        // The level string from the spec is parsed back to an int, and any nonzero exlevel
        // replaces it.
        int level = Convert.ToInt32(ws.weaponLevel);

        if(exlevel != 0)
        {
            level = exlevel;
        }

        float weaponrate = 1.0f;
        // Grade multiplier: grade 1 gives 1.0, 2 gives 1.05, 3 gives 1.10 and 4 gives 1.15; grade
        // 0 and any other value give 1.
        switch (item.buy_limit)
        {
            case 1:
                weaponrate = 1.0f;
                break;
            case 2:
                weaponrate = 1.05f;
                break;
            case 3:
                weaponrate = 1.10f;
                break;
            case 4:
                weaponrate = 1.15f;
                break;
            default:
                weaponrate = 1f;
                break;
        }


        // 무기레벨 * 12.5 + 5성기본부품들 파츠레밸 * 10
        point = weaponrate * ((level) * 12.5f + (level * 10) + (level * 10) + (level * 10) + (level * 10) + (level * 10)); ;

        return point;
    }

     /// <summary>
     /// 무기장착 파츠까지 포함
     /// </summary>
    public float GetWeaponAttPoint(long isn,int exlevel = 0)
    {
        // Scores a weapon from its real part levels: rate × (level × 12.5 + 10 × the sum of parts
        // 0–4). At level 4, grade 3 and parts summing to 7, that is 1.10 × (50 + 70) = 132. The
        // part levels are always read from the own user's inventory.
        float point = 0;
       
        WeaponSpec ws = GetWeaponSpec(isn);

        if(ws.itemcode == null)
            return 0;
        
        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(ws.itemcode);
     
        int level = Convert.ToInt32(ws.weaponLevel);

        if(exlevel != 0)
        {
            level = exlevel;
        }

        float weaponrate = 1.0f;
        switch (item.buy_limit)
        {
            case 1:
                weaponrate = 1.0f;
                break;
            case 2:
                weaponrate = 1.05f;
                break;
            case 3:
                weaponrate = 1.10f;
                break;
            case 4:
                weaponrate = 1.15f;
               break;
            default:
                weaponrate = 1f;
                break;
        }     

        // 무기레벨 * 12.5 + 5성기본부품들 파츠레밸 * 10
        point = weaponrate * ((level) * 12.5f + (GetWeaponPartLevelFromIndex(ws.isn, 0) * 10) + (GetWeaponPartLevelFromIndex(ws.isn, 1) * 10) + (GetWeaponPartLevelFromIndex(ws.isn, 2) * 10) + (GetWeaponPartLevelFromIndex(ws.isn, 3) * 10) + (GetWeaponPartLevelFromIndex(ws.isn, 4) * 10)); ;

        return point;
    }

    /// <summary>
    /// Shop score that counts each of the five parts as level 1, giving rate × (level × 12.5 + 50);
    /// level 1 at grade 1 gives 62.5. The item code must have an item record.
    /// </summary>
    public float GetShopWeaponAttPoint(string itemcode,int level)
    {
        float point = 0;
        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(itemcode);

        float weaponrate = 1.0f;
        switch (item.buy_limit)
        {
            case 1:
                weaponrate = 1.0f;
                break;
            case 2:
                weaponrate = 1.05f;
                break;
            case 3:
                weaponrate = 1.10f;
                break;
            case 4:
                weaponrate = 1.15f;
                break;
            default:
                weaponrate = 1f;
                break;
        }

        // 무기레벨 * 12.5 + 5성기본부품들 파츠레밸 * 10
        point = weaponrate * ((level) * 12.5f + 10 + 10 + 10 + 10 + 10); ;

        return point;
    }

    public float GetCartridgeAttPoint(long isn)
    {
        float point = 0;

        return point;
    }


    /// <summary>
    /// Scans every evolution row in table order and returns the factory index of the first row
    /// matching both the item id and the gun star, or 0 if none matches.
    /// </summary>
    public int GetWeaponEvolutionDataFactoryIndex(int itemid,int gun_star)
    {
        List<dfWeaponEvolutionData> evolutiondatas = new List<dfWeaponEvolutionData>();

        Core.Presenter.Get<GameFactory>().GetFactoryItems<dfWeaponEvolutionData>(ref evolutiondatas);

        for(int i = 0; i < evolutiondatas.Count;i++)
        {
            if(evolutiondatas[i].itemid == itemid && evolutiondatas[i].gun_star == gun_star)
            {
                return evolutiondatas[i].iFactoryIndex;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same first-match scan over the extraction rows, keyed by item id and item level, returning 0
    /// when nothing matches.
    /// </summary>
    public int GetWeaponExtractionDataFactoryIndex(int itemid,int item_level)
    {
        List<dfWeaponExtractionData> extractiondatas = new List<dfWeaponExtractionData>();

        Core.Presenter.Get<GameFactory>().GetFactoryItems<dfWeaponExtractionData>(ref extractiondatas);

        for(int i = 0; i < extractiondatas.Count;i++)
        {
            if(extractiondatas[i].itemid == itemid && extractiondatas[i].item_level == item_level)
            {
                return extractiondatas[i].iFactoryIndex;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same first-match scan over the disassemble rows, keyed by item id and gun star, returning 0
    /// when nothing matches.
    /// </summary>
    public int GetWeaponDisassembleDataFactoryIndex(int itemid,int gun_star)
    {
        List<dfWeaponDisassembleData> infos = new List<dfWeaponDisassembleData>();

        Core.Presenter.Get<GameFactory>().GetFactoryItems<dfWeaponDisassembleData>(ref infos);


        for(int i = 0; i < infos.Count;i++)
        {
            if(infos[i].itemid == itemid && infos[i].gun_star == gun_star)
            {
                return infos[i].iFactoryIndex;
            }
        }
        return 0;
    }



    /// <summary>
    /// Defense score: (character level × 15 + the five armor part levels) × 3, so level 10 with
    /// armor summing to 12 gives (150 + 12) × 3 = 486. A non-master slot uses the lobby player's
    /// own exp and character isn. The master slot uses the registry user's exp and the master's
    /// equipped character isn.
    /// </summary>
    public float GetCharacterDefPoint(LobbyPlayer lPlayer,int factoryindex,UserSlotType user,int exlevel = 0)
    {
        float point = 0;

        long isn = 0; 
        int exp = lPlayer.PlayerEXP;

        EExpType eType = EExpType.Character1;

        if(user != UserSlotType.Master)
        {
            isn = lPlayer.CharacterInvenData.isn;
        }else
        {
            User m_user = Core.Singleton.Get<GameRegistry>().User;
            LobbyPlayer master = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);

            isn = master.EquipData.c_isn;
            // The master's UserEXP is cast to int before the level lookup.
            exp = (int)m_user.UserEXP;
        }

        // Every character level is read from the Character1 exp table, and any nonzero exlevel
        // replaces it.
        int charlvl = GetLevelFromExp(eType,exp);

        if(exlevel != 0)
        {
            charlvl = exlevel;
        }

        // 캐릭터 레벨*15 + 방어구 파츠 합  * 3
        point = ((charlvl * 15) + (GetArmorLevelFromIndex(isn, 0) + GetArmorLevelFromIndex(isn, 1) + GetArmorLevelFromIndex(isn, 2) + GetArmorLevelFromIndex(isn, 3) + GetArmorLevelFromIndex(isn, 4))) * 3;
        return point;
    }
    
    /// <summary>
    /// Same defense formula as GetCharacterDefPoint, but the master case reads FriendUser and the
    /// friend's lobby players, and the armor levels come from the friend lookup.
    /// </summary>
    public float GetFriendCharacterDefPoint(LobbyPlayer lPlayer,int factoryindex,UserSlotType user,int exlevel = 0)
    {
        float point = 0;

        long isn = 0; 
        int exp = lPlayer.PlayerEXP;

        EExpType eType = EExpType.Character1;

        if(user != UserSlotType.Master)
        {
            isn = lPlayer.CharacterInvenData.isn;
        }else
        {
            User m_user = Core.Singleton.Get<GameRegistry>().FriendUser;
            LobbyPlayer master = Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(UserSlotType.Master);

            isn = master.EquipData.c_isn;
            exp = (int)m_user.UserEXP;
        }

        int charlvl = GetLevelFromExp(eType,exp);

        if(exlevel != 0)
        {
            charlvl = exlevel;
        }

        // 캐릭터 레벨*15 + 방어구 파츠 합  * 3
        point = ((charlvl * 15) + (GetFriendArmorLevelFromIndex(isn, 0) + GetFriendArmorLevelFromIndex(isn, 1) + GetFriendArmorLevelFromIndex(isn, 2) + GetFriendArmorLevelFromIndex(isn, 3) + GetFriendArmorLevelFromIndex(isn, 4))) * 3;
        return point;

    }

    /// <summary>
    /// Shop defense score that assumes all five armor parts match the character level, giving (15L
    /// + 5L) × 3 = 60L; level 2 gives 120.
    /// </summary>
    public float GetShopCharacterDefPoint(int factoryindex,int level)
    {
        float point = 0;

        // 캐릭터 레벨*15 + 방어구 파츠 합  * 3
        point = ((level * 15) + (level + level + level + level + level)) * 3;

        return point;
    }

    /// <summary>
    /// Returns part level a to e for index 0 to 4 and 0 for any other index, always reading the own
    /// user's inventory.
    /// </summary>
    public int GetWeaponPartLevelFromIndex(long isn,int index)
    {
        WeaponInven weapon = Core.Singleton.Get<GameRegistry>().User.GetWeaponFromIsn(isn);

        switch(index)
        {
            case 0:
                return weapon.part.a_level;
            case 1:
                return weapon.part.b_level;
            case 2:
                return weapon.part.c_level;
            case 3:
                return weapon.part.d_level;
            case 4:
                return weapon.part.e_level;
        }
        return 0;
    }


    /// <summary>
    /// Looks up the lobby player by the character isn passed in and returns helmet, body, glove,
    /// pants or boots level for index 0 to 4, or 0 for any other index.
    /// </summary>
    public int GetArmorLevelFromIndex(long isn,int index)
    {
        CharacterInven character = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn).CharacterInvenData;

        switch(index)
        {
            case 0:
                return character.armor.helmet_level;
            case 1:
                return character.armor.body_level;
            case 2:
                return character.armor.glove_level;
            case 3:
                return character.armor.pants_level;
            case 4:
                return character.armor.boots_level;
        }
        return 0;
    }

    /// <summary>
    /// Same armor mapping as GetArmorLevelFromIndex, but resolved through the friend's lobby
    /// players.
    /// </summary>
    public int GetFriendArmorLevelFromIndex(long isn,int index)
    {
        CharacterInven character = Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(isn).CharacterInvenData;

        switch(index)
        {
            case 0:
                return character.armor.helmet_level;
            case 1:
                return character.armor.body_level;
            case 2:
                return character.armor.glove_level;
            case 3:
                return character.armor.pants_level;
            case 4:
                return character.armor.boots_level;
        }
        return 0;
    }


    public string GetWeaponRatingFromLevel(int level)
    {
        // Bands by (level + 1) / 5 with integer division: levels 0–3 give LV_D, 4–8 LV_C, 9–13
        // LV_B, 14–18 LV_A and 19–23 LV_S.
        switch ((level + 1) / 5)
        {
            case 0: return "LV_D";
            case 1: return "LV_C";
            case 2: return "LV_B";
            case 3: return "LV_A";
            case 4: return "LV_S";
        }
        // Levels of 24 and above, and those low enough to make the quotient negative, fall through
        // to the bare "D".
        return "D";
    }

    /// <summary>
    /// Resolves the master player's character item code to its factory index.
    /// </summary>
    public int GetCharacterFactoryIndex()
    {
        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);

        return GetFactoryIndexFromItemCode(lPlayer.GetCharacterItemCode());
    }


    public void SetImageFont(UISprite[] sprite,int num,EImageFontSize size)
    {
      
        // count is the number of characters in num, so a negative number's minus sign counts as
        // one.
        int count = num.ToString().Length;

        for(int i = 0; i < sprite.Length; i++)
        {
            // Every sprite first gets a name from UIUtil.DivideNumber(i, num); the ones past the
            // digit count are then blanked, so 42 over four sprites leaves sprites 2 and 3 empty.
            sprite[i].spriteName = GetImageFontString(UIUtil.DivideNumber(i,num),size);

            if(i >= count)
            {
                sprite[i].spriteName = string.Empty;
            }

         
        }

    }

    /// <summary>
    /// Sprite names take the form "&lt;size enum value&gt;_&lt;number&gt;"; a size value of 1 and
    /// number 7 give "1_7".
    /// </summary>
    public string GetImageFontString(int number,EImageFontSize eSize)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append((int)eSize);
        sb.Append("_");
        sb.Append(number);

        return sb.ToString();
    }


    public void UseItem(long isn,int useCount = 1)
    {
        // StartCoroutine runs _UseItem over later frames and returns at once, so the item is not
        // yet used when this method returns; in Unity it also needs this component's game object
        // to be active.
        StartCoroutine(_UseItem(isn,useCount));
    }
   
}
