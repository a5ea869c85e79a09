/*
 * A lobby page for the player's character skins and mercenaries. A gateway index from 0 to 3 picks
 * the view: the skin list, the skin upgrade tab, the mercenary list or the mercenary upgrade tab.
 * UpdatePage later rebuilds or refreshes the view that was last entered. The skin and mercenary
 * buttons act on the ISNs chosen in the lists and start coroutines. Each coroutine saves to the
 * server through SFManager or LobbyUI, reloads user, character or equipment data, and then
 * refreshes LobbyUI and MainInven. prevSelectedIsn lets the skin save undo the local selection
 * when a step fails.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MainCharacterInven : LobbyPage
{
    /// <summary>
    /// Awake sets this only from the first instance, so a later copy leaves it pointing at the
    /// earlier page.
    /// </summary>
    public static MainCharacterInven instance = null;

    private int characterClickType;

    public ProfileSlotInfo ProfileSlot;
    /// <summary>
    /// Indexed by the gateway value. Only the entry matching the current gateway is left active.
    /// </summary>
    public GameObject[] objCharacterCategory;
    public GameObject[] objSkinInventoryGrid;
    public HM_ScrollView skinScrollview;
    public GameObject[] objMercenaryInventoryGrid;
    public UIToggle uiSkinUpgradeToggle;
    /// <summary>
    /// On gateways 2 and 3 this is reset so that its first toggle is the selected one.
    /// </summary>
    public UIToggle[] uiMercenaryUpgradeToggle;
    public CharacterLevelUpTab MercenaryLevelUp;
    public UISprite uiCharacterImage;
    /// <summary>
    /// Remembers the gateway of the last entry so UpdatePage redraws the same view. The
    /// parameterless EnterPage sets it back to 0.
    /// </summary>
    int iGateWay = 0;

    /// <summary>
    /// Zero means no skin is chosen, and ChangeSkinBtnClick then does nothing. SetSkinInventory
    /// clears it each time the list is rebuilt.
    /// </summary>
    [HideInInspector] public long iSelectedSkinIsn = 0;
    /// <summary>
    /// Zero means no mercenary is chosen, and ChangeMercenaryBtnClick then does nothing.
    /// SetMercenaryInventory clears it each time the grid is rebuilt.
    /// </summary>
    [HideInInspector] public long iSelectedMercenaryIsn = 0;
    /// <summary>
    /// Holds lSelectedCharacterISN from just before a skin change. SaveAndGetUserInfo writes it
    /// back when the change fails.
    /// </summary>
    long prevSelectedIsn;


    /// New 마크

    public GameObject objSkinArmorTab_New = null;
    public GameObject objMercenaryLevelTab_New = null;
    public GameObject objMercenaryArmorTab_New = null;

    /// <summary>
    /// Reads the slot from LobbyUI.instance on each call, so each caller sees the slot current at
    /// that moment.
    /// </summary>
    private Assets.Scripts.User.UserSlotType GetWeaponSlotMaster()
    {
        return LobbyUI.instance.GetWeaponSlotMaster();
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        pageOpen = true;
    }


    public override void EnterPage()
    {
        base.EnterPage();

        this.SetCharacterCategory(0);
        this.InitPage();
        this.SetSkinInventory();
        this.ChangeCharacterImage();

        iGateWay = 0;
        UpdateNewMark();
    }

    /// <summary>
    /// gateWay must be a valid index into objCharacterCategory, because SetCharacterCategory uses
    /// it before the switch. A value that is in range but above 3 only switches the category object
    /// and the image, yet it is still stored for UpdatePage.
    /// </summary>
    public override void EnterPage(int gateWay)
    {
        base.EnterPage();

        this.SetCharacterCategory(gateWay);
        this.InitPage();

        switch (gateWay)
        {
            case 0:
                this.SetSkinInventory();
                break;
            case 1:
                this.SetSkinUpgradeTab();
                break;
            case 2:
                this.SetMercenaryInventory();
                Util.InitRadioBtnControl(this.uiMercenaryUpgradeToggle, 0, false);
                break;
            case 3:
                this.SetMercenaryUpgradeTab();
                Util.InitRadioBtnControl(this.uiMercenaryUpgradeToggle, 0, false);
                break;
            default:
                break;
        }

        // Done after the category content so the portrait matches any equipment already loaded in
        // the registry.
        this.ChangeCharacterImage();

        iGateWay = gateWay;

        UpdateNewMark();
    }

    /// <summary>
    /// Cases 0 and 2 rebuild their lists from scratch. Cases 1 and 3 keep the category object as it
    /// is and only refresh the open upgrade tab.
    /// </summary>
    public override void UpdatePage()
    {
        switch (this.iGateWay)
        {
            case 0: // 스킨
                this.SetCharacterCategory(iGateWay);
                this.InitPage();
                this.SetSkinInventory();
                break;
            case 1: // 스킨 강화
                this.InitPage();
                this.UpdateSkinUpgradeTab();
                break;
            case 2: // 용병
                this.SetCharacterCategory(iGateWay);
                this.InitPage();
                this.SetMercenaryInventory();
                break;
            case 3: // 용병 강화
                this.InitPage();
                this.UpdateMercenaryUpgradeTab();
                break;
        }

        this.ChangeCharacterImage();

        UpdateNewMark();
    }

    public override void ClosePage()
    {
        base.ClosePage();
    }


    /// <summary>
    /// Runs on every entry and update. It clears the level-up effects and reloads the profile slot
    /// before any list is drawn.
    /// </summary>
    private void InitPage()
    {
        this.MercenaryLevelUp.FxReset();

        this.SetCharacterInfo();
    }


    /// <summary>
    /// For example, gate 2 deactivates every category object and then reactivates only index 2.
    /// </summary>
    private void SetCharacterCategory(int gate)
    {
        for (int i = 0; i < this.objCharacterCategory.Length; i++)
        {
            this.objCharacterCategory[i].SetActive(false);
        }
        this.objCharacterCategory[gate].SetActive(true);
    }

    private void SetCharacterInfo()
    {
        this.ProfileSlot.SetProfileSlotInformation(EUIProfileSlot.None);
    }

    /// <summary>
    /// Rebuilds the ISN list and passes it to the existing scroll view through Refresh, whereas
    /// SetSkinInventory uses Init with the item count.
    /// </summary>
    private void RefreshSkinGrid()
    {
        stCharSelectList charSelectList = GetCharacterISNList();
        this.skinScrollview.Refresh(false, charSelectList);
    }

    /// <summary>
    /// Walks every lobby player and drops items whose expiry has passed. It keeps codes starting
    /// with "CZ", sorts the equipped one first, and returns the ISNs in that order wrapped with
    /// characterClickType.
    /// </summary>
    private stCharSelectList GetCharacterISNList()
    {
        GameRegistry Registry = Core.Singleton.Get<GameRegistry>();
        
        List<Assets.Scripts.User.LobbyPlayer> filterList = new List<Assets.Scripts.User.LobbyPlayer>();
        filterList.Clear();
        
        foreach (var player in Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers())
        {
            // 효과제거
            bool isexpiry = Util.IsExpiryItem(player.Value.CharacterInvenData.itemcode);
            // Only items that IsExpiryItem flags are checked. One whose enddate equals nowTime is
            // already treated as expired.
            if (isexpiry && Registry.nowTime >= player.Value.CharacterInvenData.enddate)
                continue;

            // 스킨만 가져온다(PC)
            string mainCode = player.Value.CharacterInvenData.itemcode.Substring(0, 2).ToUpper();
            if (mainCode == "CZ")
            {
                filterList.Add(player.Value);
            }
        }
        
        // 현재 선택된 장비 맨 앞쪽으로 이동
        filterList.Sort(
            (a, b) =>
            {
                bool isEquipA = isEquip(a);
                bool isEquipB = isEquip(b);

                // Items with the same equipped state fall back to ascending ISN. For example, ISNs
                // 10 and 20 plus an equipped 30 come out as 30, 10, 20.
                if (isEquipA == isEquipB) return a.CharacterInvenData.isn.CompareTo(b.CharacterInvenData.isn);
                else if (isEquipA) return -1;
                else if (isEquipB) return 1;
                return 0;
            });

        // Holds only the ISNs, in the sorted order, because the scroll view is driven by ISN.
        List<long> temp = new List<long>();
        temp.Clear();

        for (int i = 0, cnt = filterList.Count; i < cnt; i++)
        {
            temp.Add(filterList[i].CharacterInvenData.isn);
        }

        var charSelectList = new stCharSelectList(this.characterClickType, temp);
        return charSelectList;
    }

    /// <summary>
    /// True only when the ISN equals lSelectedCharacterISN and, when UserSkin is nonzero, also
    /// equals UserSkin. For example, UserSkin 0 and a selected ISN of 5 make only ISN 5 true.
    /// UserSkin 7 with a selected ISN of 5 makes none true.
    /// </summary>
    private bool isEquip(Assets.Scripts.User.LobbyPlayer character)
    {
        var user = Core.Singleton.Get<GameRegistry>().User;

        if (character.CharacterInvenData.isn != user.UserSkin && user.UserSkin != 0L)
            return false;

        if (character.CharacterInvenData.isn != user.lSelectedCharacterISN)
            return false;

        return true;
    }

    /// <summary>
    /// Clears the current skin choice and then initialises the scroll view with the filtered count
    /// and list.
    /// </summary>
    void SetSkinInventory()
    {
        iSelectedSkinIsn = 0L;

        var charSelectList = GetCharacterISNList();
        this.skinScrollview.Init(charSelectList.isnlist.Count, charSelectList);
    }

    void SetSkinUpgradeTab()
    {
        
    }

    void UpdateSkinUpgradeTab()
    {

    }

    void UpdateNewMark()
    {
    }

    /// <summary>
    /// Clears the mercenary choice and empties the grid. It then adds each unexpired lobby player
    /// whose code starts with "CY", and lays the grid out again.
    /// </summary>
    void SetMercenaryInventory()
    {
        this.iSelectedMercenaryIsn = 0L;

        var user = Core.Singleton.Get<GameRegistry>().User;

        this.objMercenaryInventoryGrid[0].GetComponent<LobbyGrid>().DeleteAllChild();
        // Unparents whatever is still under the grid, so the Reposition at the end lays out only
        // the entries added below.
        this.objMercenaryInventoryGrid[0].GetComponent<UIGrid>().transform.DetachChildren();

        // 용병 장착 아이템은 제외 용병만..
        
        
        foreach (var player in Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers())
        {
            // 효과제거
            bool isexpiry = Util.IsExpiryItem(player.Value.CharacterInvenData.itemcode);
            if (isexpiry && user.nowTime >= player.Value.CharacterInvenData.enddate)
                continue;

            string mainCode = player.Value.CharacterInvenData.itemcode.Substring(0, 2).ToUpper();
            if (mainCode == "CY")
            {
                // Passes the dictionary key of the lobby player, not the item ISN from its
                // inventory data.
                this.objMercenaryInventoryGrid[0].GetComponent<LobbyGrid>().AddMercenaryItem(player.Key);
            }
        }


        this.objMercenaryInventoryGrid[0].GetComponent<UIGrid>().Reposition();
        // The grid's parent must carry a UIScrollView. ResetPosition moves the view back to the
        // start after its contents change.
        this.objMercenaryInventoryGrid[0].GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    void SetMercenaryUpgradeTab()
    {
        this.MercenaryLevelUp.Init();
    }

    void UpdateMercenaryUpgradeTab()
    {
        this.MercenaryLevelUp.UpdateInfo();
    }


    /// <summary>
    /// For the Master slot, shows the skin if UserSkin is set and otherwise the selected character,
    /// using the "Inven" icon from UIUtil. For any other slot, it follows the slot player's
    /// equipped c_isn to its item and uses the factory image. An empty slot clears the sprite.
    /// </summary>
    void ChangeCharacterImage()
    {
        // This first lookup is used only by the non-Master branch. The Master branch replaces it
        // with its own lookup.
        Assets.Scripts.User.LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());

        if(GetWeaponSlotMaster() == Assets.Scripts.User.UserSlotType.Master)
        {
            // 하단 PC 정보는 펫 변신 상태값이 유지되면 안된다.
            var user = Core.Singleton.Get<GameRegistry>().User;

            if (user.UserSkin == 0L)
                player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(user.lSelectedCharacterISN);
            else
                player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(user.UserSkin);
            
            var character = player.CharacterInvenData;
            int FactoryIndex = SFManager.GetFactoryIndexFromItemCode(character.itemcode);
            this.uiCharacterImage.spriteName = UIUtil.GetCharIcon(FactoryIndex, "Inven");
        }
        else
        {
            if(player != null)
            {
                player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(player.EquipData.c_isn);
                
                var character = player.CharacterInvenData;
                int FactoryIndex = SFManager.GetFactoryIndexFromItemCode(character.itemcode);
                var factoryData = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(FactoryIndex);
                this.uiCharacterImage.spriteName = factoryData.itemimage;
            }
            else
            {
                this.uiCharacterImage.spriteName = string.Empty;
            }
        }
    }


    public void ChangePageSetting(int gateway)
    {
    }

    /// <summary>
    /// The registry user type and iPlaceView are set before the popup opens, so the detail view
    /// reads these values once it appears.
    /// </summary>
    public void DetailViewBtnClick()
    {
        Core.Singleton.Get<GameRegistry>().crtUserType = eUserType.MyUser;
        LobbyUI.instance.iPlaceView = 0;
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_CharacterDetailView);
    }
    
    /// <summary>
    /// The local selection changes at once so the lobby shows the new skin. POP_Stop stays up until
    /// the save's callback closes it. prevSelectedIsn is stored first so that a failed save can
    /// restore it.
    /// </summary>
    public void ChangeSkinBtnClick()
    {
        if (this.iSelectedSkinIsn == 0)
        {
            return;
        }

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);

        var user = Core.Singleton.Get<GameRegistry>().User;
        
        // 선택되자마자는 보여지는 이미지만 교체하고, 버튼을 눌러야 적용이 되게..
        prevSelectedIsn = user.lSelectedCharacterISN;
        user.lSelectedCharacterISN = this.iSelectedSkinIsn;
        StartCoroutine(SaveAndGetUserInfo(iSelectedSkinIsn, (bool bSuccess) =>
        {
            if (!bSuccess)
            { }

            GlobalUI.instance.PopUpClose();
            return;
        }));
    }

    /// <summary>
    /// With no player in the weapon slot, NewSaveAndGetEquipInfo equips the chosen mercenary.
    /// Otherwise it saves the slot's current equipment, points the slot at the new mercenary,
    /// copies that mercenary's equipment onto the player object, and saves again through
    /// SaveAndGetEquipInfo.
    /// </summary>
    public void ChangeMercenaryBtnClick()
    {
        if(iSelectedMercenaryIsn == 0 )
        {
            return;
        }
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);

        EquipData equipData = new EquipData();
        var player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
        bool equipFlag = false;
        if(player == null)
        {
            equipFlag = true;
            StartCoroutine(NewSaveAndGetEquipInfo(GetWeaponSlotMaster(), (bool bSuccess) =>
            {
                if (!bSuccess)
                { }

                GlobalUI.instance.PopUpClose();
                return;
            }));
            return;
        }
        else
        {
            equipData.slot_no = (int)(long)player.EquipData.c_isn;
            equipData.a_isn = player.EquipData.a_isn;
            equipData.a_itemcode = player.EquipData.a_itemcode;
            equipData.helper_f = 'Y';
            equipData.c_isn = (long)(int)(long)player.EquipData.c_isn;

            // StartCoroutine returns at the coroutine's first yield. The slot swap below therefore
            // runs without waiting for this save to finish.
            StartCoroutine(LobbyUI.instance.SaveEquipInfo(equipData, (bool bSuccess) =>
            {
                if (!bSuccess)
                { }

                return;
            }));
        }

        if (!equipFlag)
        {
            // player was fetched before this swap, so the a_isn and a_itemcode taken from the new
            // mercenary are written onto that earlier object.
            Core.Singleton.Get<GameRegistry>().SetLobbyPlayerNewIsn(GetWeaponSlotMaster(), iSelectedMercenaryIsn);
            equipData = Core.Singleton.Get<GameRegistry>().GetEquipData(iSelectedMercenaryIsn);

            player.EquipData.a_isn = equipData.a_isn;
            player.EquipData.a_itemcode = equipData.a_itemcode;
        }
        StartCoroutine(SaveAndGetEquipInfo(GetWeaponSlotMaster(), (bool bSuccess) =>
        {
            if (!bSuccess)
            { }

            GlobalUI.instance.PopUpClose();
            return;
        }));
        
    }

    /// <summary>
    /// Registers the chosen mercenary in the slot, then builds the save arguments. Index 2 holds
    /// the mercenary's own ISN, index 0 holds its equipped item from GetEquipData, and the second
    /// item pair stays empty. It saves, reloads equipment, and reports true.
    /// </summary>
    IEnumerator NewSaveAndGetEquipInfo(Assets.Scripts.User.UserSlotType type, System.Action<bool> onComplete)
    {
        Core.Singleton.Get<GameRegistry>().SetLobbyPlayer(GetWeaponSlotMaster(), iSelectedMercenaryIsn);

        var lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(iSelectedMercenaryIsn);
        
        long[] eqIsn = new long[3];
        string[] eqCode = new string[2];
        
        char helper = (char)('Y');

        eqIsn[2] = lPlayer.CharacterInvenData.isn;
        
        EquipData tempData = Core.Singleton.Get<GameRegistry>().GetEquipData(iSelectedMercenaryIsn);
        eqIsn[0] = (long)tempData.a_isn;

        eqIsn[1] = 0;

        eqCode[0] = tempData.a_itemcode;
        eqCode[1] = string.Empty;


        // yield return waits for the save to finish, so the reload below reads data already saved.
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveEquipInfo(Core.Singleton.Get<GameRegistry>().User.USN,
                                                                                    2,
                                                                                    eqCode[0],
                                                                                    eqIsn[0],
                                                                                    eqCode[1],
                                                                                    eqIsn[1],
                                                                                    eqIsn[2],
                                                                                    helper,
                                                                                    delegate (bool bSuccess)
                                                                                    {
                                                                                        if(!bSuccess)
                                                                                        { }
                                                                                        return;
                                                                                    }
                                                                                    ));


        // The lobby character, the lobby page and MainInven are refreshed inside this callback
        // whether or not the load succeeded.
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetEquipInfo(delegate (bool bSuccess)
                                                                                    {
                                                                                        if(!bSuccess)
                                                                                        { }
                                                                                        LobbyUI.instance.UpdateLobbyCharacter();
                                                                                        LobbyUI.instance.UpdatePage();
                                                                                        MainInven.instance.UpdatePage();
                                                                                        return;
                                                                                    }
                                                                                    ));

        // Reached after both steps. The caller's callback then closes the POP_Stop popup.
        onComplete(true);
    }

    /// <summary>
    /// Saves the slot through LobbyUI, reloads equipment, and refreshes the lobby views. It shows
    /// message 7139 if the reload worked and 133 if not, and reports true once the reload has run.
    /// </summary>
    IEnumerator SaveAndGetEquipInfo(Assets.Scripts.User.UserSlotType type, System.Action<bool> onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(LobbyUI.instance.SaveEquipInfo(type, delegate (bool bSuccess)
        {
            // The lambda writes the local through a closure, so its value is visible here after
            // the yield completes.
            isSuccess = bSuccess;
            if (!bSuccess)
            { }
            return;
        }));

        // A failed save shows message 133 and stops without reloading, handing false to onComplete.
        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetEquipInfo(delegate (bool bSuccess)
        {
            isSuccess = bSuccess;
            if (!bSuccess)
            { }

            LobbyUI.instance.UpdateLobbyCharacter();
            LobbyUI.instance.UpdatePage();
            MainInven.instance.UpdatePage();
            return;
        }));

        if (isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7139));
        }
        else
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
        }

        onComplete(true);
    }

    /// <summary>
    /// Chains the server steps in order: save equipment with the chosen ISN as c_isn, save the
    /// skin, reload user info, then character info, then equipment. A missing Master player or a
    /// failure of either save restores prevSelectedIsn. Failures after both saves show message 133
    /// but keep the new selection.
    /// </summary>
    IEnumerator SaveAndGetUserInfo(long isn, System.Action<bool> onComplete)
    {
        bool isSuccess = false;

        // 장착상태
        var lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(Assets.Scripts.User.UserSlotType.Master);
        
        if(lPlayer == null)
        {
            // Without a Master player there is no equipment to copy from, so the page shows 7162
            // and rolls back before any call is sent.
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7162));
            Core.Singleton.Get<GameRegistry>().User.lSelectedCharacterISN = prevSelectedIsn;
            yield break;
        }

        EquipData equipdata = lPlayer.EquipData.Clone();
        // Only c_isn is set on the value returned by Clone. The other fields stay as Clone returns
        // them from the Master slot.
        equipdata.c_isn = isn;
        
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveEquipInfo(equipdata, delegate (bool bSuccess)
        {
            isSuccess = bSuccess;
            if (!bSuccess)
            { }
            return;
        }));

        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
            Core.Singleton.Get<GameRegistry>().User.lSelectedCharacterISN = prevSelectedIsn;
            yield break;
        }
        
        //착장형 스킨
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveSkinEuqip(isn, delegate (bool bSuccess)
        {
            isSuccess = bSuccess;
            if (!bSuccess)
            { }
            return;
        }));
        

        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
            Core.Singleton.Get<GameRegistry>().User.lSelectedCharacterISN = prevSelectedIsn;
            yield break;
        }

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetUserInfo(delegate (bool bSuccess)
        {
            if (!bSuccess)
            { }

            // Runs before the result checks below, so the lobby views are redrawn even if a later
            // load fails.
            LobbyUI.instance.UpdateLobbyCharacter();
            LobbyUI.instance.UpdatePage();
            MainInven.instance.UpdatePage();
            return;
        }));

        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
            yield break;
        }
                                                            
        // Each load runs only after the one before it has passed its check, so character info is
        // fetched only after user info.
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetCharacterInfo(delegate (bool bSuccess)
        {
            isSuccess = bSuccess;
            return;
        }));

        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
            yield break;
        }

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetEquipInfo(delegate (bool bSuccess)
        {
            isSuccess = bSuccess;
            return;
        }));

        // The final message reflects only the equipment reload. onComplete(true) follows in either
        // case, and ChangeSkinBtnClick's callback then closes POP_Stop.
        if (isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7139));

        }
        else
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
        }

        onComplete(true);
    }
}
