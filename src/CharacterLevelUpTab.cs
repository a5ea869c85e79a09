/*
 * Lets the player spend inventory items whose table entry is type "E" and part "W" as experience
 * for the character picked through the lobby's weapon slot master, previewing the result and then
 * playing a gauge animation. MakeInvenItemList copies the inventory into InvenItemList. Clicks, or
 * AutoRegister when auto mode is on, move counts into UsingItemList, and every change recomputes
 * iGold and iCuExp and redraws through Visualizing. Option[0] shows the current stats and
 * Option[1] the stats at PlayerEXP + iCuExp. UpgradeCharacterBtnClick sends one upgrade request
 * per selected item in turn, then PlayFx hands the gauge to Update, which steps it to the target
 * level and fraction and refreshes the tab.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using Assets.Scripts.User;
using Assets.Scripts.Utility;
using Assets.Scripts.Quest;
using Assets.Scripts.Cores;
using Assets.Scripts.Sound;

public class CharacterLevelUpTab : MonoBehaviour
{
  
    /// <summary>
    /// Widgets for one stat column. Option[0] is filled from the current experience and Option[1]
    /// from current experience plus the selected items' experience.
    /// </summary>
    [Serializable]
    public struct CharacterOption 
    {
        public UILabel uiLevel;
        public UILabel uiHealth;
        public UILabel uiSpeed;
        public UILabel uiArmor;
        public UILabel uiCriRegist;
        public UILabel uiDamageReduce;

        public UISlider uiGage;
    }

    public CharacterOption[] Option;


    /// <summary>
    /// Widgets for one item slot. Inventory and level-up slots share this layout, but only
    /// inventory slots set uiMaxCount.
    /// </summary>
    [Serializable]
    public struct ItemSlotData 
    {
        public GameObject objGroup;
        public UISprite uiImage;
        public UILabel uiCuCount;
        public UILabel uiMaxCount;

        public UIButton uiBtn;

        public GameObject objFx;
    }
    public GameObject objArrow;

    public UILabel uiPercent;
    public ItemSlotData[] InventorySlotData;
    public ItemSlotData[] LevelUpSlotData;

    public UILabel uiGold;

    /// <summary>
    /// Inventory serial and item code of the character being leveled, taken in InitOption and sent
    /// as the master item of every upgrade request; isn also selects the player in the upgrade
    /// path.
    /// </summary>
    long isn = 0;
    string itemcode = string.Empty;
    /// <summary>
    /// Totals over UsingItemList (count times per-unit gold or exp), rebuilt from scratch after
    /// every selection change rather than adjusted in place.
    /// </summary>
    int iGold = 0;
    int iCuExp = 0;

    public UIToggle uiAutoLevelToggle;
    /// <summary>
    /// Kept across Init calls, so AutoLevelUpSystem re-applies the automatic selection whenever the
    /// tab is rebuilt with the mode on.
    /// </summary>
    bool bAutoLevelUp = false;

    /// <summary>
    /// Working copies of the inventory: InvenItemList holds the remaining count of each eligible
    /// item and UsingItemList the counts moved into at most five level-up entries. This class never
    /// writes back to the user's inventory; only the upgrade requests act on it.
    /// </summary>
    List<VirtualData> InvenItemList = new List<VirtualData>();
    List<VirtualData> UsingItemList = new List<VirtualData>();

    /// <summary>
    /// Limit from GetLeftExpFromExpTable for the current experience and maxlevel - 1. Manual
    /// selection stops once iCuExp reaches it, and AutoRegister fills up to it.
    /// </summary>
    int iLeftExp;

    /// <summary>
    /// Set in InitOption when the current level is at or above the table's max level; it blocks
    /// adding items.
    /// </summary>
    bool bMaxLevel = false;

    /// <summary>
    /// Stops a second upgrade while the request coroutine runs; cleared on failure and on
    /// completion.
    /// </summary>
    bool bUpgrading = false;

    /// <summary>
    /// A value type, so an element read from either list is a copy: every change below edits a
    /// local and writes it back, otherwise the list entry would stay unchanged.
    /// </summary>
    [Serializable]
    public struct VirtualData 
    {        
        public long isn;
        public string itemcode;
        public int gold;
        public int exp;
        public string image;
        public int count;
        public int maxcount;
        public bool use;

    }

    // 캐릭터 레벨업 fx
    // -----------------------
    float fPrevGage = 0;
    /// <summary>
    /// Gauge animation state. The SetOption overloads capture start and target level and fraction,
    /// fPrev and fTarget join them as level plus fraction, fGage is the shown fraction and
    /// iLevelStep the levels crossed so far.
    /// </summary>
    int iPrevLevel = 0;
    float fTargetGage = 0;
    int iTargetLevel = 0;
    bool bActiveFx = false;
    float fPrev, fTarget;
    float fGage, fSpeed;
    int iLevelStep;
    public GameObject objLevelUpFx;
    public GameObject objFinishFx;

    /// <summary>
    /// Every player lookup outside the upgrade path goes through this slot master, so the tab shows
    /// the character equipped there.
    /// </summary>
    private UserSlotType GetWeaponSlotMaster() { return LobbyUI.instance.GetWeaponSlotMaster(); }

    /// <summary>
    /// Full setup: reads the character, rebuilds the working lists, clears the slots, re-applies
    /// auto mode, draws, and binds the slot buttons. InitOption must run before AutoLevelUpSystem
    /// because it sets iLeftExp and bMaxLevel, which the automatic selection checks.
    /// </summary>
    public void Init()
    {
        InitOption();
        MakeInvenItemList();
        InitInvenSlot();
        InitLevelSlot();
        AutoLevelUpSystem();
        Visualizing();
        LinkBtn();
    }

    /// <summary>
    /// Lighter refresh: drops pending experience and level steps and redraws from the user's
    /// current inventory. Unlike Init it neither re-reads the character into Option[0] nor
    /// re-applies auto mode.
    /// </summary>
    public void UpdateInfo()
    {
        iCuExp = 0;
        iLevelStep = 0;

        MakeInvenItemList();
        InitInvenSlot();
        InitLevelSlot();
        Visualizing();
    }

    /// <summary>
    /// Each frame hides either particle object once its system, children included, has finished.
    /// Then, only while bActiveFx is set, it advances the gauge by fSpeed * deltaTime, wrapping
    /// past 1 into the next level; on reaching fTarget it calls PopUpClose, re-reads the character,
    /// redraws and plays the finish effect.
    /// </summary>
    void Update()
    {
        // 캐릭터 레벨업 애니매이션
        //------------------------
        if (objLevelUpFx.GetComponent<ParticleSystem>().IsAlive(true) == false)
        {
            objLevelUpFx.SetActive(false);
        }
        if (objFinishFx.GetComponent<ParticleSystem>().IsAlive(true) == false)
        {
            objFinishFx.SetActive(false);
        }

			if (!bActiveFx)
				return;

        // The preview hides this gauge when a level would be gained, so it is shown again while
        // animating.
        if ( Option[0].uiGage.gameObject.activeSelf == false )
				  Option[0].uiGage.gameObject.SetActive(true);
		
        // The animation ends once the level plus the gauge fraction reaches fTarget. Example: prev
        // 3, two steps taken, gauge 0.5 gives 5.5, which is past a target of 5.4.
        if( iPrevLevel + iLevelStep + fGage >= fTarget )
        {
            // True only when at least one level was crossed; then the starting level is stored
            // through SaveLocalLevel, otherwise the mission completion popup check runs instead.
            if (iPrevLevel != iPrevLevel + iLevelStep)
            {
                SaveLocalLevel();
                GlobalUI.instance.PopUpClose();
            }
            else
            {
                GlobalUI.instance.PopUpClose();

                MissionManager.eventMission.CheckCompletePop();
            }

            // Clearing the flag first stops further steps; InitOption then re-reads the character,
            // which resets iPrevLevel and the gauge to the new experience.
            bActiveFx = false;
            InitOption();
            AutoLevelUpSystem();
            Visualizing();
            ActivateFX(true);

            return;
        }
		
        LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayerWithSkin(GetWeaponSlotMaster());
		
        float step = fSpeed * Time.deltaTime;
        
        // Wrap example: gauge 0.9 with a step of 0.3 adds one level step and leaves the gauge at
        // 0.2. At most one wrap is taken per frame.
        if( (fGage + step) > 1f )
        {
            iLevelStep++;
            fGage = (fGage + step) - 1f;

            Option[0].uiLevel.text = (iPrevLevel + iLevelStep).ToString();
            Option[0].uiGage.value = fGage;
        }
        else
        {
            fGage += step;
            Option[0].uiGage.value = fGage;

        }

        // The Option[0] stats follow the level currently shown, looked up in the character table
        // by the character's item code.
        int tableIndex = SFManager.GetFactoryIndexFromItemCode(player.GetCharacterItemCode());
        dfCharacterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(tableIndex);
        SetOptionForAnimate(info, iPrevLevel + iLevelStep, 0);

    }

    /// <summary>
    /// Binds each slot button to its index: inventory slot i adds one unit of InvenItemList[i],
    /// level-up slot i returns one unit of UsingItemList[i]. Called only from Init.
    /// </summary>
    void LinkBtn()
    {
        for (int i = 0; i < InventorySlotData.Length; i++)
        {
            InventorySlotData[i].uiBtn.gameObject.GetComponent<BtnPressState>().SetProcessing(RegistLevelUpItem, i);
        }

        for (int i = 0; i < LevelUpSlotData.Length; i++)
        {
            LevelUpSlotData[i].uiBtn.gameObject.GetComponent<BtnPressState>().SetProcessing(ReleaseLevelUpItem, i);
        }
    }

    /// <summary>
    /// Reads the current character, resets the selection totals, fills Option[0] with the current
    /// level's stats, blanks Option[1], and recomputes bMaxLevel and iLeftExp. InvenItemList and
    /// UsingItemList are left as they are.
    /// </summary>
    void InitOption() 
    {
        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayerWithSkin(GetWeaponSlotMaster());

        int tableIndex = SFManager.GetFactoryIndexFromItemCode(lPlayer.GetCharacterItemCode());
        dfCharacterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(tableIndex);

        int level = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.Character1, lPlayer.PlayerEXP);
        if (level >= Core.Presenter.Get<SFManager>().GetMaxLevelFromExp(EExpType.Character1))
            bMaxLevel = true;
        else
            bMaxLevel = false;

        isn = lPlayer.CharacterInvenData.isn;
        itemcode = lPlayer.GetCharacterItemCode();

        iCuExp = 0;
        iGold = 0;

        // Records the same level and gauge as both start and target; RealTimeUpdate, run by
        // Visualizing, later moves the target to the preview.
        SetOption(info, level, 0);
        SetOption(1);
        
        uiPercent.text = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, lPlayer.PlayerEXP).ToString();

        int maxlevel = Core.Presenter.Get<SFManager>().GetMaxLevelFromExp(EExpType.Character1);
        iLeftExp = Core.Presenter.Get<SFManager>().GetLeftExpFromExpTable(EExpType.Character1, lPlayer.PlayerEXP, maxlevel-1);
    }

    /// <summary>
    /// Rebuilds InvenItemList from the user's inventory, skipping codes with no table entry.
    /// Per-unit exp and gold come from addexp_s and addsp_s, cut to int. Count and maxcount both
    /// start at use_cnt, so maxcount keeps the original stock while count drops as units are
    /// selected. UsingItemList is emptied too, dropping any selection.
    /// </summary>
    void MakeInvenItemList() 
    {
        InvenItemList.Clear();
        UsingItemList.Clear();

        User user = Core.Singleton.Get<GameRegistry>().User;
        
        for (int i = 0; i < user.ItemInvenData.Count; i++)
        {
            dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(user.ItemInvenData[i].itemCode);

            if (info == null)
                continue;

            if (info.itemtype == "E" && info.part_type == "W")
            {
                VirtualData vData = new VirtualData();
                vData.itemcode = user.ItemInvenData[i].itemCode;
                vData.isn = user.ItemInvenData[i].isn;
                vData.exp = (int)info.addexp_s;
                vData.gold = (int)info.addsp_s;
                vData.image = info.itemimage;
                vData.count = user.ItemInvenData[i].use_cnt;
                vData.maxcount = user.ItemInvenData[i].use_cnt;

                InvenItemList.Add(vData);
            }
        }
    }

    /// <summary>
    /// Hides every inventory slot and disables its button; Visualizing re-enables only slots backed
    /// by a list entry.
    /// </summary>
    void InitInvenSlot() 
    {
        for (int i = 0; i < InventorySlotData.Length; i++)
        {
            InventorySlotData[i].objGroup.SetActive(false);
            InventorySlotData[i].uiImage.spriteName = string.Empty;
            InventorySlotData[i].uiBtn.enabled = false;
        }
    }

    /// <summary>
    /// Same reset for the level-up slots; the arrow is shown again each time.
    /// </summary>
    void InitLevelSlot() 
    {
        for (int i = 0; i < LevelUpSlotData.Length; i++)
        {
            LevelUpSlotData[i].objGroup.SetActive(false);
            LevelUpSlotData[i].uiImage.spriteName = string.Empty;
            LevelUpSlotData[i].uiBtn.enabled = false;
        }
        objArrow.SetActive(true);
    }

    /// <summary>
    /// Redraws both slot rows and the preview from the working lists, list entry i going into slot
    /// i. With more than five eligible items it returns before touching anything, so neither the
    /// slots, the Option[1] preview nor the gold label change.
    /// </summary>
    void Visualizing() 
    {

        if (InvenItemList.Count > 5)
            return;

        InitInvenSlot();
        InitLevelSlot();
        // Runs after the slots are cleared and before they are refilled, so the preview stats and
        // animation target already include the current iCuExp.
        RealTimeUpdate();

        for (int i = 0; i < InvenItemList.Count; i++)
        {
            InventorySlotData[i].objGroup.SetActive(true);
            InventorySlotData[i].uiImage.spriteName = InvenItemList[i].image;
            InventorySlotData[i].uiCuCount.text = InvenItemList[i].count.ToString();
            InventorySlotData[i].uiMaxCount.text = InvenItemList[i].maxcount.ToString();
            InventorySlotData[i].uiBtn.enabled = true;

        }

        for (int i = 0; i < UsingItemList.Count; i++)
        {
            LevelUpSlotData[i].objGroup.SetActive(true);
            LevelUpSlotData[i].uiImage.spriteName = UsingItemList[i].image;
            LevelUpSlotData[i].uiCuCount.text = UsingItemList[i].count.ToString();
            LevelUpSlotData[i].uiBtn.enabled = true;
        }

        uiGold.text = iGold.ToString();
    }

    /// <summary>
    /// Stats only, for the level being passed during the animation; Update sets the level label and
    /// gauge itself. Speed uses "#.#", so 3.14 shows as "3.1", and the damage ratio becomes a whole
    /// percent, 0.25 showing as 25.
    /// </summary>
    void SetOptionForAnimate(dfCharacterInfo info, int level, int num)
    {
        Option[num].uiHealth.text = info.GetStatus(level).MaxHealth.ToString();
        Option[num].uiSpeed.text = info.GetStatus(level).Speed.ToString("#.#");
        Option[num].uiArmor.text = info.GetStatus(level).Armor.ToString();
        Option[num].uiCriRegist.text = info.GetStatus(level).CriResist.ToString();
        Option[num].uiDamageReduce.text = ((int)((info.GetStatus(level).DamageReduceRatio) * 100)).ToString();
    }

    /// <summary>
    /// Fills column num for a level and records that level and the current gauge as both animation
    /// start and target. The gauge is the table's percent times 0.01, so 45 becomes 0.45.
    /// </summary>
    void SetOption(dfCharacterInfo info, int level, int num)
    {
        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayerWithSkin(GetWeaponSlotMaster());

        Option[num].uiLevel.text = level.ToString();
        Option[num].uiHealth.text = info.GetStatus(level).MaxHealth.ToString();
        Option[num].uiSpeed.text = info.GetStatus(level).Speed.ToString();
        Option[num].uiArmor.text = info.GetStatus(level).Armor.ToString();
        Option[num].uiCriRegist.text = info.GetStatus(level).CriResist.ToString();
        Option[num].uiDamageReduce.text = ((int)((info.GetStatus(level).DamageReduceRatio) * 100)).ToString();

        // 캐릭터 레벨업 fx
        // -----------------------
        // 게이지 퍼센티지
        Option[num].uiGage.value = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, lPlayer.PlayerEXP) * 0.01f;

        fPrevGage = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, lPlayer.PlayerEXP) * 0.01f;
        iPrevLevel = level;

        fTargetGage = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, lPlayer.PlayerEXP) * 0.01f;
        iTargetLevel = level;
    }

    /// <summary>
    /// Fills the preview column Option[1] for a level, with gauge and percent label computed from
    /// PlayerEXP + iCuExp, and moves the animation target there. The Option[0] gauge is hidden when
    /// the preview level is above the starting level and shown otherwise.
    /// </summary>
    void SetOption(dfCharacterInfo info, int level, bool realtime) 
    {
        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayerWithSkin(GetWeaponSlotMaster());

        Option[1].uiLevel.text = level.ToString();
        Option[1].uiHealth.text = info.GetStatus(level).MaxHealth.ToString();
        Option[1].uiSpeed.text = info.GetStatus(level).Speed.ToString();
        Option[1].uiArmor.text = info.GetStatus(level).Armor.ToString();
        Option[1].uiCriRegist.text = info.GetStatus(level).CriResist.ToString();
        Option[1].uiDamageReduce.text = ((int)((info.GetStatus(level).DamageReduceRatio) * 100)).ToString();

        Option[1].uiGage.value = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, (lPlayer.PlayerEXP + iCuExp)) * 0.01f;
        uiPercent.text = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, (lPlayer.PlayerEXP + iCuExp)).ToString();

        // 캐릭터 레벨업 fx
        // -----------------------
        fTargetGage = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, (lPlayer.PlayerEXP + iCuExp)) * 0.01f;
        iTargetLevel = level;
        
        if(iPrevLevel < iTargetLevel)
        {
            Option[0].uiGage.gameObject.SetActive(false);
        }
        else
        {
            Option[0].uiGage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Blanks every label of column num and empties its gauge; InitOption uses it on the preview
    /// column.
    /// </summary>
    void SetOption(int num) 
    {
        Option[num].uiLevel.text = string.Empty;
        Option[num].uiHealth.text = string.Empty;
        Option[num].uiSpeed.text = string.Empty;
        Option[num].uiArmor.text = string.Empty; ;
        Option[num].uiCriRegist.text = string.Empty; ;
        Option[num].uiDamageReduce.text = string.Empty; ;

        Option[num].uiGage.value = 0;
    }

    /// <summary>
    /// Adds one unit from inventory slot slotindex to the selection. It ignores out-of-range slots,
    /// empty stock and clicks once iCuExp has reached iLeftExp; at max level it shows a message
    /// instead. An item already selected gets its entry's count raised; a new item takes a new
    /// entry with count 1 unless five entries exist, in which case nothing changes.
    /// </summary>
    public void RegistLevelUpItem(int slotindex) 
    {
        if (InvenItemList.Count < slotindex + 1)
            return;

        if (InvenItemList[slotindex].count == 0)
            return;

        if (bMaxLevel == true) 
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7089));
            return;
        }

        if (iCuExp >= iLeftExp)
            return;

        bool check = true;
        int useindex = 0;
        for (int i = 0; i < UsingItemList.Count; i++)
        {
            if (InvenItemList[slotindex].itemcode == UsingItemList[i].itemcode)
            {
                VirtualData vData = InvenItemList[slotindex];
                vData.count--;
                InvenItemList[slotindex] = vData;
                useindex = i;
                check = false;
                break;
            }
        }

        if (check == false)
        {
            VirtualData data = UsingItemList[useindex];
            data.count++;
            UsingItemList[useindex] = data;
        }
        else 
        {
            // The cap is checked before stock is taken, so a refused sixth item keeps its
            // inventory count.
            if (UsingItemList.Count == 5)
                return;

            VirtualData vData = InvenItemList[slotindex];
            vData.count--;
            InvenItemList[slotindex] = vData;

            VirtualData data = InvenItemList[slotindex];
            data.count = 1;            
            UsingItemList.Add(data);
        }              

        // Example: two units worth 100 exp and 50 gold plus one worth 300 exp and 80 gold give
        // iCuExp 500 and iGold 180.
        iGold = 0;
        iCuExp = 0;
        for (int i = 0; i < UsingItemList.Count; i++)
        {
            iGold += (UsingItemList[i].count * UsingItemList[i].gold);
            iCuExp += (UsingItemList[i].count * UsingItemList[i].exp);
        }        

        Visualizing();
    }

    /// <summary>
    /// Returns one unit of level-up slot slotindex to the first inventory entry with the same item
    /// code and lowers the selected count, removing the entry at zero; later entries then move down
    /// one slot on the redraw.
    /// </summary>
    public void ReleaseLevelUpItem(int slotindex) 
    {

        if (UsingItemList.Count < slotindex + 1)
            return;

        for (int i = 0; i < InvenItemList.Count; i++)
        {
            if (UsingItemList[slotindex].itemcode == InvenItemList[i].itemcode) 
            {
                VirtualData data = InvenItemList[i];
                data.count++;
                InvenItemList[i] = data;
                break;
            }
        }

        if (UsingItemList[slotindex].count != 0)
        {
            VirtualData data = UsingItemList[slotindex];
            data.count--;

            if (data.count == 0)
            {
                UsingItemList.Remove(UsingItemList[slotindex]);
            }
            else
            {
                UsingItemList[slotindex] = data;
            }
        }         

        iGold = 0;
        iCuExp = 0;
        for (int i = 0; i < UsingItemList.Count; i++)
        {
            iGold += (UsingItemList[i].count * UsingItemList[i].gold);
            iCuExp += (UsingItemList[i].count * UsingItemList[i].exp);
        }

        Visualizing();
    }

    /// <summary>
    /// Computes the level PlayerEXP + iCuExp would reach and hands it to the preview column.
    /// </summary>
    void RealTimeUpdate() 
    {
        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayerWithSkin(GetWeaponSlotMaster());
        int tableIndex = SFManager.GetFactoryIndexFromItemCode(lPlayer.GetCharacterItemCode());
        dfCharacterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(tableIndex);

        int level = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.Character1, lPlayer.PlayerEXP + iCuExp);
        

        SetOption(info, level, true);
    }

    /// <summary>
    /// Forces the toggle off, then turns it on and re-selects automatically only if auto mode was
    /// left on. optionCanBeNone is raised just around the reset so the toggle may be cleared.
    /// </summary>
    void AutoLevelUpSystem() 
    {

        uiAutoLevelToggle.optionCanBeNone = true;
        uiAutoLevelToggle.value = false;
        uiAutoLevelToggle.optionCanBeNone = false;

        if (bAutoLevelUp)
        {
            uiAutoLevelToggle.value = true;
            AutoRegister();
        }
        
    }

    /// <summary>
    /// Toggle handler: both branches discard the selection by re-reading the character and
    /// rebuilding the lists; only the on branch then fills the selection automatically.
    /// </summary>
    public void AutoLevelUpBtn()
    {
        bAutoLevelUp = !bAutoLevelUp;
        
        if (bAutoLevelUp)
        {
            InitOption();
            MakeInvenItemList();

            AutoRegister();                        
        }
        else
        {
            InitOption();
            MakeInvenItemList();    
        }
         
        Visualizing();
    }

    /// <summary>
    /// Greedy fill up to iLeftExp: items are taken in rising order of per-unit exp, each using as
    /// many units as needed until the remaining amount reaches zero or below. Example: 250 left and
    /// an item worth 100 with 5 units uses 3 units (250, 150 and 50 are still positive), leaving
    /// -50, so every later item gets a count of 0 and is skipped.
    /// </summary>
    void AutoRegister() 
    {
        int index = 0;
        int tempexp = iLeftExp;
        List<int> Array = new List<int>();        
        while (true)
        {         
            index = SelectIndex(Array);
            // 10 is the value SelectIndex returns when every item has been chosen; chosen indices
            // go into Array so each item is visited once.
            if(index == 10)
                break;

            Array.Add(index);

            int cnt = 0;
            for (int i = 0; i < InvenItemList[index].count; i++)
            {
                if (tempexp > 0)
                {
                    tempexp = tempexp - InvenItemList[index].exp;
                    cnt = i + 1;
                }
                else 
                {                                        
                    cnt = i;
                    break;
                }
            }

            if (cnt == 0)
                continue;

            AutoRegistLevelUpItem(index, cnt);
        }
    }

    /// <summary>
    /// Returns the index of the unchosen item with the lowest per-unit exp, or 10 when all are
    /// chosen; ties keep the earlier index. An exp of 0 also means no candidate yet, so a later
    /// item replaces a zero-exp one.
    /// </summary>
    int SelectIndex(List<int> index) 
    {
        int idx = 10;
        int exp = 0;
        for (int i = 0; i < InvenItemList.Count; i++)
        {
                        
            bool overlap = false;
            for (int j = 0; j < index.Count; j++)
            {
                if (i == index[j]) 
                {
                    overlap = true;
                }
            }

            if (overlap)
                continue;

            int temp = InvenItemList[i].exp;
            if(exp == 0 || exp > temp)
            {
                exp = InvenItemList[i].exp;
                idx = i;
            }
        }
        return idx;
    }

    /// <summary>
    /// Bulk form of RegistLevelUpItem used by AutoRegister: moves cnt units at once, shows no
    /// message at max level and does not redraw, leaving Visualizing to the caller.
    /// </summary>
    void AutoRegistLevelUpItem(int slotindex, int cnt)
    {

        if (InvenItemList.Count < slotindex + 1)
            return;

        if (InvenItemList[slotindex].count == 0)
            return;

        if (bMaxLevel == true)
        {
            return;
        }

        // Checked before the move, so a batch is taken in full as long as iCuExp is still below
        // iLeftExp.
        if (iCuExp >= iLeftExp)
            return;

        bool check = true;
        int useindex = 0;
        for (int i = 0; i < UsingItemList.Count; i++)
        {
            if (InvenItemList[slotindex].itemcode == UsingItemList[i].itemcode)
            {
                VirtualData vData = InvenItemList[slotindex];
                vData.count -= cnt;
                InvenItemList[slotindex] = vData;
                useindex = i;
                check = false;
                break;
            }
        }

        if (check == false)
        {
            VirtualData data = UsingItemList[useindex];
            data.count += cnt;
            UsingItemList[useindex] = data;
        }
        else
        {
            if (UsingItemList.Count == 5)
                return;

            VirtualData vData = InvenItemList[slotindex];
            vData.count -= cnt;
            InvenItemList[slotindex] = vData;

            VirtualData data = InvenItemList[slotindex];
            data.count = cnt;
            UsingItemList.Add(data);
        }

        iGold = 0;
        iCuExp = 0;
        for (int i = 0; i < UsingItemList.Count; i++)
        {
            iGold += (UsingItemList[i].count * UsingItemList[i].gold);
            iCuExp += (UsingItemList[i].count * UsingItemList[i].exp);
        }
    }          

    /// <summary>
    /// Starts the upgrade after checks in this order: no upgrade already running, at least one
    /// selected item, the cash check for iGold returning "1", and the character not expired. It
    /// then opens the POP_AlphaStop popup, which Update closes when the animation ends, and runs
    /// UpgradeCharacter; the callback plays the gauge animation for either result.
    /// </summary>
    public void UpgradeCharacterBtnClick()
    {
        if (bUpgrading) return;

        if (!CanUpgrade())
            return;

        if (UIUtil.CheckUserCash(1, iGold) != "1")
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(123));
            return;
        }

        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);

        if (lPlayer.IsExpiry)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7161));
            return;
        }

        bUpgrading = true;

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
        StartCoroutine(UpgradeCharacter((bool bSuccess) => {

            PlayFx();

        }));

      
    }

    /// <summary>
    /// Sends one UpgradeWeapon request per selected entry, waiting for each before the next, with
    /// the character as master and the entry as sub item; spend gold is that entry's gold times its
    /// count. On the first failure it clears bUpgrading and reports false without sending the rest.
    /// After all succeed it re-reads the player so the new level comes from the updated experience,
    /// reports both quest conditions and refreshes the lobby.
    /// </summary>
    IEnumerator UpgradeCharacter(Action<bool> onComplete)
    {
        UpgradeInfoData data = new UpgradeInfoData();
        bool isSuccess = false;

        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);

        for (int i = 0; i < UsingItemList.Count; i++)
        {
            data = new UpgradeInfoData();
            data.strMasterItemCode = itemcode;
            data.uMasterIsn = isn;
            data.strSubItemCode = UsingItemList[i].itemcode;
            data.uSubIsn = UsingItemList[i].isn;
            data.iSubCount = UsingItemList[i].count;
            data.iSpendGold = UsingItemList[i].gold * UsingItemList[i].count;

            yield return StartCoroutine(Core.Presenter.Get<SFManager>().UpgradeWeapon(data, (bool bSuccess) =>
            {
                isSuccess = bSuccess;
            }));

            if (!isSuccess) { bUpgrading = false; onComplete(false); yield break; }
            
        }

        lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);
        int newlevel = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.Character1, lPlayer.PlayerEXP);

        MissionCore.instance.UpdateQuestInfo(new Quest_UpgradeData(ENewCondition.CharacterUpgrade, 1, eMissionLayer.ALL),
                                             new Quest_CheckValueData(ENewCondition.CharacterMaxLevel, 1, newlevel, eMissionLayer.ALL));

        LobbyUI.instance.MatchingUserInfo();
        LobbyUI.instance.UpdatePage();        

        bUpgrading = false;
        onComplete(true);
    }

    /// <summary>
    /// Shows a message popup and refuses when no item is selected.
    /// </summary>
    bool CanUpgrade()
    {
        if(UsingItemList.Count == 0)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(154));

            return false;
        }

        return true;
    }   

    // 캐릭터 레벨업 fx
    // ------------------------
    
    void PlayFx()
    {
        // Plays the level-up particle and arms the animation. fSpeed is set so the gauge takes two
        // seconds: from level 3 at 0.2 to level 5 at 0.4 the distance is 2.2 and fSpeed 1.1 per
        // second.
        ActivateFX(false);

        fPrev = (float)iPrevLevel + fPrevGage;
        fTarget = (float)iTargetLevel + fTargetGage;
		fGage = fPrevGage;
		fSpeed = (fTarget - fPrev) * 0.5f;

        //레벨업 게이지 사운드 추가
        (Core.ScenePresenter as LobbyScene).UISound.Play("UI_LevelUp_Gauge", UISound.Trigger.Custom);

        bActiveFx = true;
    }

    /// <summary>
    /// Starts the finish or level-up particle, replaying it when the object is already active; the
    /// finish path also stops the gauge sound. The Enchant sound plays only when iLevelStep is 0 at
    /// the call, so at the finish it sounds only if no level was crossed.
    /// </summary>
    void ActivateFX(bool finish)
    {
        if(finish)
        {
            if(objFinishFx.activeSelf == false)
            {
                objFinishFx.SetActive(true);
            }
            else
            {
                objFinishFx.GetComponent<ParticleSystem>().Play(true);
            }

            (Core.ScenePresenter as LobbyScene).UISound.Stop("UI_LevelUp_Gauge");
        }
        else
        {
            if (objLevelUpFx.activeSelf == false)
            {
                objLevelUpFx.SetActive(true);
            }
            else
            {
                objLevelUpFx.GetComponent<ParticleSystem>().Play(true);
            }            
        }

        //레벨업 사운드 추가
        if(iLevelStep == 0)
        (Core.ScenePresenter as LobbyScene).UISound.Play("Enchant", UISound.Trigger.Custom);   
    }

    /// <summary>
    /// Hides both particle objects at once, without waiting for them to finish.
    /// </summary>
    public void FxReset()
    {
        objLevelUpFx.SetActive(false);
        objFinishFx.SetActive(false);
    }

    /// <summary>
    /// 로컬 : 캐릭터 레벨 체크를 저장시킨다.
    /// </summary>
    void SaveLocalLevel()
    {     
        // 로컬에 저장  
       Core.Presenter.Get<SFManager>().iMercenaryPrevLevel = iPrevLevel;
    }
}
