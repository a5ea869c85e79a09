/*
 * Holds one lobby participant's network ID, nickname, equipment record and character inventory,
 * and turns stored ISNs into inventory objects by asking a User for them. SetEquipData and
 * SetCharacterInvenData fill this state from a web result row, and the Get* members then read it.
 * The character-based members need one of the character setters to have run first. Equipment lives
 * in a single EquipData made in the constructor and exposed as-is, so changes made through
 * EquipData are seen by every method here.
 */
namespace Assets.Scripts.User
{
    using Assets.Scripts.Cores;
    using Assets.Scripts.Cores.Resources;
    using Assets.Scripts.Utility;
    using CodeStage.AntiCheat.ObscuredTypes;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class LobbyPlayer
    {
        /// <summary>
        /// Created once in the constructor and never replaced; SetEquipData loads each new row into
        /// this same instance.
        /// </summary>
        protected EquipData _equip;
        /// <summary>
        /// Null until SetCharacterInvenData or SetCharacterInvenDataForDev runs, and null again
        /// after Clear. GetCharacterItemCode, SetExp, PlayerEXP and remainTime read it directly and
        /// need it set; IsExpiry checks for null first.
        /// </summary>
        private CharacterInven _characterInven;

        public LobbyPlayer(string nickName, uint netID)
        {
            this._equip = new EquipData();
            this.NetID = netID;
            this.NickName = nickName;
        }

        public void ApplyGameReward(GameRewardData reward)
        {
        }

        public void Clear()
        {
            this._characterInven = null;
        }

        /// <summary>
        /// The first pass counts the non-zero slot ISNs to size the array, and the second fills it
        /// in A-then-B order, so array positions don't match slots. For example, with a_isn 0 and
        /// b_isn 5 the count is 1 and the result holds only slot B's weapon, at index 0.
        /// </summary>
        public WeaponInven[] GetEquippedWeapon(User master)
        {
            int index = 0;
            if (this._equip.a_isn != 0)
            {
                index++;
            }
            if (this._equip.b_isn != 0)
            {
                index++;
            }
            WeaponInven[] invenArray = new WeaponInven[index];
            index = 0;
            if (this._equip.a_isn != 0)
            {
                invenArray[index++] = master.GetWeaponFromIsn(this._equip.a_isn);
            }
            if (this._equip.b_isn != 0)
            {
                invenArray[index++] = master.GetWeaponFromIsn(this._equip.b_isn);
            }
            return invenArray;
        }

        public string GetCharacterItemCode()
        {
            return this._characterInven.itemcode;
        }

        /// <summary>
        /// Looks up the five armor parts in helmet, body, pants, glove, boots order and pairs each
        /// armor definition found with that part's level from armorinfo. A part is dropped when the
        /// user has no item for its ISN or the item code is not an armor definition. The array
        /// therefore holds zero to five entries, and its positions don't identify the part.
        /// </summary>
        public ActorArmor[] GetEquippedArmor(User user, ArmorForm armorinfo)
        {
            List<ActorArmor> list = new List<ActorArmor>();
            List<KeyValuePair<long, int>> list2 = new List<KeyValuePair<long, int>> {
                new KeyValuePair<long, int>(armorinfo.helmet_isn, armorinfo.helmet_level),
                new KeyValuePair<long, int>(armorinfo.body_isn, armorinfo.body_level),
                new KeyValuePair<long, int>(armorinfo.pants_isn, armorinfo.pants_level),
                new KeyValuePair<long, int>(armorinfo.glove_isn, armorinfo.glove_level),
                new KeyValuePair<long, int>(armorinfo.boots_isn, armorinfo.boots_level)
            };
            foreach (KeyValuePair<long, int> pair in list2)
            {
                ItemInven itemFromIsn = user.GetItemFromIsn(pair.Key);
                if (itemFromIsn != null)
                {
                    dfArmorInfo info = Util.ItemCodeToFactoryItem<dfArmorInfo>(itemFromIsn.itemCode);
                    if (info != null)
                    {
                        list.Add(new ActorArmor(info, pair.Value));
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns long.MaxValue for any slot other than SlotA or SlotB.
        /// </summary>
        public long GetEquippedCartridgeISN(EUIWeaponSlot slot)
        {
            long equipISN = 0x7fffffffffffffffL;
            switch (slot)
            {
                case EUIWeaponSlot.SlotA:
                    equipISN = this._equip.a_cartridge_isn;
                    break;

                case EUIWeaponSlot.SlotB:
                    equipISN = this._equip.b_cartridge_isn;
                    break;
            }
            return equipISN;
        }

        /// <summary>
        /// Unlike GetEquippedWeapon, this always returns two entries: index 0 for slot A and index
        /// 1 for slot B. Each holds whatever master returns for that cartridge ISN, zero included.
        /// </summary>
        public CartridgeInven[] GetEquippedCartridge(User master)
        {
            CartridgeInven[] invenArray = new CartridgeInven[2];
            invenArray[0] = master.GetCartridgeFromIsn(this._equip.a_cartridge_isn);
            invenArray[1] = master.GetCartridgeFromIsn(this._equip.b_cartridge_isn);
            return invenArray;
        }

        /// <summary>
        /// Uses the same slot mapping as GetEquippedCartridgeISN, with long.MaxValue for other
        /// slots.
        /// </summary>
        public long GetEquippedWeaponISN(EUIWeaponSlot slot)
        {
            long equipISN = 0x7fffffffffffffffL;
            switch (slot)
            {
                case EUIWeaponSlot.SlotA:
                    equipISN = this._equip.a_isn;
                    break;

                case EUIWeaponSlot.SlotB:
                    equipISN = this._equip.b_isn;
                    break;
            }
            return equipISN;
        }

        /// <summary>
        /// Slots other than A and B give an empty string.
        /// </summary>
        public string GetEquippedWeaponItemCode(EUIWeaponSlot slot)
        {
            string equipWeaponItemCode = string.Empty;
            switch (slot)
            {
                case EUIWeaponSlot.SlotA:
                    equipWeaponItemCode = this._equip.a_itemcode;
                    break;

                case EUIWeaponSlot.SlotB:
                    equipWeaponItemCode = this._equip.b_itemcode;
                    break;
            }
            return equipWeaponItemCode;
        }

        /// <summary>
        /// Only the item skill at index 0 of the equipment is recounted; nothing happens when that
        /// entry is null.
        /// </summary>
        public void InitUserItemSkill(User user, dfModeInfo modeInfo = null, bool forDev = false)
        {
            EquipItemSkill itemSkillData = this._equip.GetItemSkillData(0);
            if (itemSkillData != null)
            {
                itemSkillData.CalcSkillItemCount(user, modeInfo, forDev);
            }
        }

        /// <summary>
        /// True when isn matches weapon slot A, B or C, either cartridge, or any ISN that EquipData
        /// reports as an equipped skill.
        /// </summary>
        public bool IsEquip(long isn)
        {
            return (((((this._equip.a_isn == isn) || (this._equip.b_isn == isn)) || ((this._equip.c_isn == isn) || (this._equip.a_cartridge_isn == isn))) || (this._equip.b_cartridge_isn == isn)) || this._equip.IsSkillEquip(isn));
        }

        /// <summary>
        /// Fills a slot's weapon item code from the user's inventory only when it is still empty,
        /// so codes delivered with the equip data are kept.
        /// </summary>
        private void _RecoveryEquip(global::Assets.Scripts.User.User user)
        {
            if (this._equip.a_itemcode == string.Empty)
            {
                this._equip.a_itemcode = user.GetWeaponItemCodeFromIsn(this._equip.a_isn);
            }
            if (this._equip.b_itemcode == string.Empty)
            {
                this._equip.b_itemcode = user.GetWeaponItemCodeFromIsn(this._equip.b_isn);
            }
        }

        public void SetCharacterInvenData(WebProcessor.JSResult result, int index)
        {
            CharacterInven inven = new CharacterInven();
            inven.SetData(result, index);
            this._characterInven = inven;
        }

        public void SetCharacterInvenDataForDev()
        {
            this._characterInven = new CharacterInven();
        }

        /// <summary>
        /// Loads the equip row first so that _RecoveryEquip sees the new ISNs. When the row's
        /// helper_f is "N" and the user has no selected character yet (ISN 0), the row's c_isn
        /// becomes the selected character. Later rows leave an existing choice alone.
        /// </summary>
        public void SetEquipData(global::Assets.Scripts.User.User user, WebProcessor.JSResult result, int index)
        {
            this._equip.SetData(result, index);
            this._RecoveryEquip(user);
            if ((result.GetValue("helper_f", index) == "N") && (user.lSelectedCharacterISN == 0))
            {
                user.lSelectedCharacterISN = result.GetValue<long>("c_isn", index);
            }
        }

        /// <summary>
        /// Adds to the stored experience; the character inventory must be set first.
        /// </summary>
        public void SetExp(int addexp)
        {
            this._characterInven.exp += addexp;
        }

        public global::Assets.Scripts.User.EquipData EquipData
        {
            get
            {
                return this._equip;
            }
        }

        /// <summary>
        /// False when no character inventory is set; otherwise the character's item code decides.
        /// </summary>
        public bool IsExpiry
        {
            get
            {
                return ((this._characterInven != null) && Util.IsExpiryItem(this._characterInven.itemcode));
            }
        }

        /// <summary>
        /// True only when the equipment's helper_f is 'Y'.
        /// </summary>
        public bool IsMercenary
        {
            get
            {
                return (this.EquipData.helper_f == 'Y');
            }
        }

        public CharacterInven CharacterInvenData
        {
            get
            {
                return this._characterInven;
            }
        }

        public int PlayerEXP
        {
            get
            {
                return this.CharacterInvenData.exp;
            }
        }

        public uint NetID { get; set; }

        public string NickName { get; set; }

        /// <summary>
        /// Measures from the registry's current time to the character's end date; the character
        /// inventory must be set first.
        /// </summary>
        public string remainTime
        {
            get
            {
                GameRegistry registry = Core.Singleton.Get<GameRegistry>();
                return Util.NowRemainDate(registry.nowTime, this._characterInven.enddate, 2, 1);
            }
        }
    }
}
