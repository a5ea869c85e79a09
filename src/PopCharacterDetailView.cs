/*
 * Fills a character detail popup in one of three modes chosen by LobbyUI.instance.iPlaceView when
 * EnterPopUp runs: the base lobby character of the current or friend user, a warehouse character
 * picked by ISN, or a shop item picked by item code. Each mode reads factory data (character, item
 * and skill info) and the experience tables to fill the same name, icon, level, gauge, skill and
 * stat labels. The shop mode keeps its shop entry, factory index and count in fields for the buy
 * button. The warehouse mode keeps the character ISN for the change-mercenary button. Changing the
 * mercenary saves equipment through coroutines and refreshes the lobby and inventory when the
 * server replies.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Network;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopCharacterDetailView : PopUpPage
{
    /// <summary>
    /// Stat labels: index 0 shows max health and index 1 shows speed in all three modes, so both
    /// entries must be assigned.
    /// </summary>
    public UILabel[] uiOptionValue;
    public GameObject objSkill;
    public UILabel uiSkillName;
    public UILabel uiSkillDesc;
    public UILabel uiName;
    public UILabel uiLevel;
    public UISlider uiGage;
    public UILabel uiPercent;
    public UISprite uiImage;
    public UILabel uiDesc;
    public GameObject objHaveWare;
    /// <summary>
    /// Chooses whose data the base mode shows; it is read from GameRegistry on each EnterPopUp.
    /// </summary>
    eUserType usertype;


    [Space(10)]
    [HeaderAttribute("Shop")]
    public GameObject objShopView;
    public GameObject[] objMoneyIcon;
    public UILabel uiMoney;
    public GameObject objHave;
    public GameObject objDispatch;
    public UIToggle[] uiLevelToggle;
    public UILabel uiRemainTime;
    /// <summary>
    /// Chooses the level the shop mode previews: false shows level 1 and true shows level 80. It is
    /// reset to false whenever the shop mode opens.
    /// </summary>
    bool bLevelMax = false;
    /// <summary>
    /// Shop item code from the last ShopInfomation. InvenCheck compares against it, so it must be
    /// set before that check runs.
    /// </summary>
    private string itemCode;
    /// <summary>
    /// Shop entry saved by ShopInfomation and handed to SetBuyItemId by BuyBtnClick, together with
    /// factoryindex and count.
    /// </summary>
    private dfShopInfo info;
    private int factoryindex;
    int count = 0;
    /// <summary>
    /// ISN of the warehouse character, set only by WarehouseInfomation. EquipCheck and the
    /// mercenary change read it, and a value of zero makes the change button do nothing.
    /// </summary>
    long isn;
    /// <summary>
    /// Always returns Master, so every caller that tests the result against Master takes that
    /// branch.
    /// </summary>
    private UserSlotType GetWeaponSlotMaster()
    {
        return UserSlotType.Master;
    }

    private void Awake()
    {
        bPopUpOpen = true;
    }
    public override void EnterPopUp()
    {
        // The user type must be read before SetCharacterInfo, because the base mode branches on
        // it.
        usertype = Core.Singleton.Get<GameRegistry>().crtUserType;
        SetCharacterInfo();
    }
    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    private void SetCharacterInfo()
    {
        // Hides the remaining-time, shop and dispatch parts first, so nothing from an earlier
        // opening stays visible. Any iPlaceView other than 0, 1 or 2 only hides these parts and
        // fills no labels.
        uiRemainTime.transform.parent.gameObject.SetActive(false);
        objShopView.SetActive(false);
        objDispatch.SetActive(false);
        if (LobbyUI.instance.iPlaceView == 0) //BaseView에서 활성화
        {
            BaseInfomation();
        }
        else if (LobbyUI.instance.iPlaceView == 1) //WarehouseView에서 활성화
        {
            WarehouseInfomation();
        }
        else if (LobbyUI.instance.iPlaceView == 2) //ShopView에서 활성화
        {
            objHaveWare.SetActive(false);
            objShopView.SetActive(true);
            bLevelMax = false;
            // Resets the level toggles to the first button, which matches bLevelMax being cleared.
            Util.InitRadioBtnControl(uiLevelToggle, 0, false);
            ShopInfomation();
        }
    }
    private void BaseInfomation()
    {
        User user = null;
        LobbyPlayer lobbyPlayer = null;
        // Reads from the Self or friend registry. For any other user type, user stays null and the
        // popup closes below.
        if (usertype == eUserType.Self)
        {
            user = Core.Singleton.Get<GameRegistry>().User;
            lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
            if (GetWeaponSlotMaster() == UserSlotType.Master)
            {
                // When UserSkin is 0, the selected character ISN is looked up instead; otherwise
                // UserSkin itself is the lookup key.
                if (user.UserSkin == 0)
                {
                    lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(user.lSelectedCharacterISN);
                }
                else
                {
                    lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(user.UserSkin);
                }
            }
        }
        else if (usertype == eUserType.FriendUser)
        {
            user = Core.Singleton.Get<GameRegistry>().FriendUser;
            lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(GetWeaponSlotMaster());
            if (GetWeaponSlotMaster() == UserSlotType.Master)
            {
                if (user.UserSkin == 0)
                {
                    lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(user.lSelectedCharacterISN);
                }
                else
                {
                    lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(user.UserSkin);
                }
            }
        }

        if (user == null)
        {
            ClosePopUp();
            return;
        }

        int factoryIndex = SFManager.GetFactoryIndexFromItemCode(lobbyPlayer.GetCharacterItemCode());

        dfCharacterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryIndex);
        dfItemInfo iteminfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryIndex);

        int iExp = lobbyPlayer.PlayerEXP;
        int skillFactoryIndex = 0;
        // With no skill indices, factory index 0 is requested. If that lookup gives null, both
        // skill labels are cleared below.
        if (info.SkillIndices.Length > 0)
        {
            skillFactoryIndex = info.SkillIndices[0];
        }
        dfSkillInfo skillInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skillFactoryIndex);

        uiName.text = iteminfo.strRepresentName;
        uiDesc.text = iteminfo.strDescription;
        uiImage.spriteName = UIUtil.GetCharIcon(factoryIndex, "Inven");

        objHaveWare.SetActive(false);
        objDispatch.SetActive(false);
        if (skillInfo != null)
        {
            uiSkillName.text = skillInfo.strRepresentName;
            uiSkillDesc.text = skillInfo.strDescription;
        }
        else
        {
            uiSkillName.text = string.Empty;
            uiSkillDesc.text = string.Empty;
        }

        // The label shows the percent as it is, and the slider gets it scaled by 0.01 because the
        // slider takes 0 to 1: for example, 45 becomes 0.45.
        uiPercent.text = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(info.eExpType, iExp).ToString();
        uiGage.value = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(info.eExpType, iExp) * 0.01f;


        // The level and stats come from the Master slot character of the user shown, while iExp
        // still comes from the skin or selected character read above.
        if (GetWeaponSlotMaster() == UserSlotType.Master) //슬롯 1번은 항상 메인캐릭터이므로...
        {
            lobbyPlayer = usertype == eUserType.FriendUser ? Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(UserSlotType.Master) : Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
            factoryIndex = SFManager.GetFactoryIndexFromItemCode(lobbyPlayer.GetCharacterItemCode());
            info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryIndex);
        }


        // The level comes from the displayed character's experience, read against the experience
        // type of the Master character's info.
        int iLv = Core.Presenter.Get<SFManager>().GetLevelFromExp(info.eExpType, iExp);

        uiLevel.text = iLv.ToString();
        uiOptionValue[0].text = info.GetStatus(iLv).MaxHealth.ToString();
        // Speed is multiplied by 100 and then by 0.01, then formatted with "#.#". That format
        // keeps at most one decimal and drops a leading zero: 3.14 shows 3.1, 0.5 shows .5, and 0
        // shows an empty string.
        uiOptionValue[1].text = ((info.GetStatus(iLv).Speed * 100) * 0.01f).ToString("#.#");

    }
    private void WarehouseInfomation()
    {
        // The ISN is kept in the field so that EquipCheck and ChangeMercenaryBtnClick work on the
        // same character.
        isn = LobbyUI.instance.iViewCharacterIsn;
        User user = Core.Singleton.Get<GameRegistry>().User;
        LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);

        if (user == null)
        {
            ClosePopUp();
            return;
        }

        int factoryIndex = SFManager.GetFactoryIndexFromItemCode(lobbyPlayer.GetCharacterItemCode());

        dfCharacterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryIndex);
        dfItemInfo iteminfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryIndex);

        int iExp = lobbyPlayer.PlayerEXP;

        int skillFactoryIndex = info.SkillIndices.Length > 0 ? info.SkillIndices[0] : 0;
        dfSkillInfo skillInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skillFactoryIndex);

        uiName.text = info.strCharacterName;
        uiDesc.text = iteminfo.strDescription;
        uiImage.spriteName = UIUtil.GetCharIcon(factoryIndex, "Inven");

        objHaveWare.SetActive(false);

        // EquipCheck returns 1 or 2 when this character fills mercenary slot 1 or 2, and 0
        // otherwise.
        int iCharged=EquipCheck();
        bool bDispatchCharacter = (UIUtil.GetDispatchSlotForCharacter(isn) >= 0);
        objDispatch.SetActive(false);
        objHaveWare.SetActive(false);
        // A dispatched character shows only the dispatch marker. Otherwise, the warehouse marker
        // shows only when the character is in neither mercenary slot.
        if (bDispatchCharacter)
        {
            objDispatch.SetActive(true);
        }
        else if (iCharged == 0) objHaveWare.SetActive(true);

        if (skillInfo != null)
        {
            objSkill.SetActive(true);
            uiSkillName.text = skillInfo.strRepresentName;
            uiSkillDesc.text = skillInfo.strDescription;
        }
        else
        {
            uiSkillName.text = string.Empty;
            uiSkillDesc.text = string.Empty;
        }

        uiPercent.text = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(info.eExpType, iExp).ToString();
        uiGage.value = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(info.eExpType, iExp) * 0.01f;

        int iLv = Core.Presenter.Get<SFManager>().GetLevelFromExp(info.eExpType, iExp);
        uiLevel.text = iLv.ToString();
        uiOptionValue[0].text = info.GetStatus(iLv).MaxHealth.ToString();
        uiOptionValue[1].text = ((info.GetStatus(iLv).Speed * 100) * 0.01f).ToString("#.#");
    }

    private void ShopInfomation()
    {
        objHave.SetActive(false);
        itemCode = LobbyUI.instance.strViewCharacterCode;
        // The shop preview level is 1 by default and 80 when the max toggle is on. The gauge is
        // fixed at full for both.
        int iLevel = 0;
        if(bLevelMax == false)
        {
            iLevel = 1;
        }
        else
        {
            iLevel = 80;
        }        
        uiLevel.text = iLevel.ToString();
        uiPercent.text = "100";
        uiGage.value = 1f;

        // Resolves the factory index from the item code. This index, the shop entry and its item
        // count are stored in fields for BuyBtnClick.
        factoryindex = Util.ItemCodeToFactoryItem<dfItemInfo>(itemCode).iFactoryIndex;
        var shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(factoryindex);
        this.info = shopInfo;
        count = shopInfo.iItemCount;

        for (int i = 0; i < objMoneyIcon.Length; i++)
        {
            objMoneyIcon[i].SetActive(false);
        }
        // Sell type 0 shows no currency icon. Any other value lights icon iSellType - 1, so type 2
        // lights objMoneyIcon[1].
        if (shopInfo.iSellType != 0)
        {
            objMoneyIcon[shopInfo.iSellType - 1].SetActive(true);
        }

        uiMoney.text = shopInfo.iSellPrice.ToString();


        // This local info holds the character data and hides the field info, which holds the shop
        // entry.
        dfCharacterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryindex);
        dfItemInfo iteminfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryindex);
        uiName.text = info.strCharacterName;
        uiDesc.text = iteminfo.strDescription;
        uiImage.spriteName = UIUtil.GetCharIcon(factoryindex, "Inven");


        int skillFactoryIndex = info.SkillIndices.Length > 0 ? info.SkillIndices[0] : 0;
        dfSkillInfo skillInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skillFactoryIndex);

        objSkill.SetActive(true);
        if (skillInfo != null)
        {
            objSkill.SetActive(true);
            uiSkillName.text = skillInfo.strRepresentName;
            uiSkillDesc.text = skillInfo.strDescription;
        }
        else
        {
            uiSkillName.text = string.Empty;
            uiSkillDesc.text = string.Empty;
        }

        uiLevel.text = iLevel.ToString();
        uiOptionValue[0].text = info.GetStatus(iLevel).MaxHealth.ToString();
        uiOptionValue[1].text = ((info.GetStatus(iLevel).Speed * 100) * 0.01f).ToString("#.#");

        // objHave was cleared at the start, so it shows only when some lobby player already holds
        // this item code.
        if (InvenCheck() == true)
        {
            objHave.SetActive(true);
        }

    }

    private bool InvenCheck()
    {
        // Scans every lobby player in the registry, matching on item code only, not ISN. An empty
        // collection returns false.
        Dictionary<long, LobbyPlayer> LobbyPlayerAll = Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers();
        foreach (KeyValuePair<long, LobbyPlayer> a in LobbyPlayerAll)
        {
            if (a.Value.CharacterInvenData.itemcode == itemCode)
            {
                return true;
            }
        }
        return false;
    }

    private int EquipCheck()
    {
        // Compares mercenary slot 1 before slot 2 against the isn field; an empty (null) slot is
        // skipped.
        LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary1);
        if (lobbyPlayer != null)
        {
            if (lobbyPlayer.CharacterInvenData.isn == isn)
            {
                return 1;
            }
        }
        lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary2);
        if (lobbyPlayer != null)
        {
            if (lobbyPlayer.CharacterInvenData.isn == isn)
            {
                return 2;
            }
        }
       
        return 0;

    }
    /// <summary>
    /// Toggle handler that rebuilds the whole shop view at level 1.
    /// </summary>
    public void ChangeLevelToggleOne()
    {
        bLevelMax = false;
        ShopInfomation();
    }
    /// <summary>
    /// Toggle handler that rebuilds the whole shop view at level 80.
    /// </summary>
    public void ChangeLevelToggleMax()
    {
        bLevelMax = true;
        ShopInfomation();
    }
    public void BuyBtnClick()
    {
        // Relies on the fields left by the last ShopInfomation, so it only works after the shop
        // mode has filled them.
        bool _expire = Util.IsExpiryItem(info.strItemCode);

        // Owning a character with this code blocks the purchase with a message, unless
        // Util.IsExpiryItem reports the shop item code as expiring.
        if (InvenCheck() == true && !_expire)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, "이미 해당 용병을 소유하고 있습니다");
            return;
        }
        Core.Presenter.Get<SFManager>().SetBuyItemId(info, factoryindex, count);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Buy);
    }

    public void ChangeMercenaryBtnClick()
    {
        // Zero means WarehouseInfomation never set a character, so nothing is saved and no popup
        // opens.
        if (isn == 0)
        {
            return;
        }

        // Opens the POP_Stop popup. Each path closes it with PopUpClose from the callback of its
        // last coroutine.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);
        EquipData data = new EquipData();
        LobbyPlayer nowLobbyPlayerData = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());

        bool bNoMercenary = false;
        // If no character is in the Master slot, the warehouse character is placed there and saved
        // through NewSaveAndGetEquipInfo instead.
        if (nowLobbyPlayerData == null)
        {
            bNoMercenary = true;
            IEnumerator ie = NewSaveAndGetEquipInfo(GetWeaponSlotMaster(), new System.Action<bool>(delegate (bool bSuccess)
            {
                GlobalUI.instance.PopUpClose();

            }));
            StartCoroutine(ie);
            return;
        }
        else
        {
            //변경해줄 용병
            data.slot_no = (ObscuredInt)(int)nowLobbyPlayerData.EquipData.c_isn;
            // The request copies the current Master character's gear and sets helper to 'Y'. Both
            // slot_no and c_isn take that character's c_isn narrowed through int, so an ISN beyond
            // the int range changes value.
            data.a_isn = nowLobbyPlayerData.EquipData.a_isn;
            data.a_itemcode = nowLobbyPlayerData.EquipData.a_itemcode;
            data.helper_f = 'Y';
            data.c_isn = (ObscuredLong)(long)(int)nowLobbyPlayerData.EquipData.c_isn;
        }

        //현재 장착 용병 <-> 변경 대상 로비캐릭
        IEnumerator ie1 = LobbyUI.instance.SaveEquipInfo(data, new System.Action<bool>(delegate (bool bSuccess)
        {
        }));
        // This save is started without waiting, so it runs alongside the slot change and the
        // second save. Its callback ignores the result.
        StartCoroutine(ie1);

        if (bNoMercenary == false)
        {
            // Points the Master slot at the warehouse character. It then copies that character's
            // gear ISN and gear code onto the previous Master player's equip data.
            Core.Singleton.Get<GameRegistry>().SetLobbyPlayerNewIsn(GetWeaponSlotMaster(), isn);
            data = Core.Singleton.Get<GameRegistry>().GetEquipData(isn);
            nowLobbyPlayerData.EquipData.a_isn = data.a_isn;
            nowLobbyPlayerData.EquipData.a_itemcode = data.a_itemcode;
        }

        // This final save and reload shows its own message. PopUpClose runs in its callback
        // whether or not it succeeded.
        IEnumerator ie20 = SaveAndGetEquipInfo(GetWeaponSlotMaster(), new System.Action<bool>(delegate (bool bSuccess)
        {
            GlobalUI.instance.PopUpClose();

        }));
        StartCoroutine(ie20);

    }

    IEnumerator NewSaveAndGetEquipInfo(UserSlotType type, Action<bool> onComplete)
    {
        // Assigns the ISN to the Master slot before the player and its equip data are read by that
        // ISN.
        Core.Singleton.Get<GameRegistry>().SetLobbyPlayer(GetWeaponSlotMaster(), isn);

        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);

        // eqIsn holds the gear ISN, 0 for the empty second item, and the character ISN. eqCode
        // mirrors the first two entries with the gear code and an empty string.
        long[] eqIsn = new long[3];
        string[] eqCode = new string[2];
        char helper = 'Y';

        eqIsn[2] = lPlayer.CharacterInvenData.isn;

        var tempData = Core.Singleton.Get<GameRegistry>().GetEquipData(isn);
        eqIsn[0] = tempData.a_isn;
        eqIsn[1] = 0;
        eqCode[0] = tempData.a_itemcode;
        eqCode[1] = string.Empty;

        // The save result is ignored and the reload always follows, so onComplete gets true either
        // way.
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveEquipInfo(Core.Singleton.Get<GameRegistry>().User.USN, //USER ID
                                                                2,
                                                                eqCode[0],
                                                                eqIsn[0],
                                                                eqCode[1],
                                                                eqIsn[1],
                                                                eqIsn[2],
                                                                helper,
            new SFManager.OnWebNetworkComplete(delegate (bool bSuccess)
            {
            })));

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetEquipInfo(new SFManager.OnWebNetworkComplete(delegate (bool bSuccess)
        {
            // Refreshes the lobby character, the lobby page and the inventory page once the equip
            // info has been reloaded.
            LobbyUI.instance.UpdateLobbyCharacter();
            LobbyUI.instance.UpdatePage();
            MainInven.instance.UpdatePage();
        })));

        onComplete(true);
    }

    /// <summary>
    /// Saves the slot and reloads equip info. A save failure shows message 133 and stops, handing
    /// false to onComplete.
    /// </summary>
    IEnumerator SaveAndGetEquipInfo(UserSlotType type, Action<bool> onComplete)
    {
        bool bIsSuccess = false;

        yield return StartCoroutine(LobbyUI.instance.SaveEquipInfo(type, new System.Action<bool>(delegate (bool bSuccess)
        {
            bIsSuccess = bSuccess;
        })));

        // Stopping here skips both the reload and the UI refresh.
        if (bIsSuccess == false)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
            onComplete(false);
            yield break;
        }

        // The reload result overwrites bIsSuccess and picks message 7139 on success or 133 on
        // failure. The UI refresh runs in both cases.
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetEquipInfo(new SFManager.OnWebNetworkComplete(delegate (bool bSuccess)
        {
            bIsSuccess = bSuccess;
            LobbyUI.instance.UpdateLobbyCharacter();
            LobbyUI.instance.UpdatePage();
            MainInven.instance.UpdatePage();
        })));

        if (bIsSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7139));
        }
        else
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(133));
        }
        // Unlike the save-failure path, a failed reload still hands true to onComplete.
        onComplete(true);
    }
}
