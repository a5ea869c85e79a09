/*
 * Shows a detail popup for one character skin and lets the player equip it or buy it. Init reads
 * LobbyUI's iPlaceView to pick a mode. In mode 0 it shows an owned character by isn, with that
 * character's real level. In mode 1 it shows a shop entry by item code, at the experience table's
 * top level and with its price. Both modes then resolve a factory index and fill in the name,
 * description, skill, stats and one status marker. ChangeSkinBtnClick changes the local selection
 * and runs SaveAndGetUserInfo, which saves to the server, reloads user data and restores the old
 * selection if a save fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.User;
using Assets.Scripts.Cores;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Utility;

public class PopSkinDetailView : PopUpPage
{
    string itemCode;
    /// <summary>
    /// Stays 0 in shop mode. Init sets it first, and EquipCheck, the dispatch lookup and
    /// ChangeSkinBtnClick all read it afterwards.
    /// </summary>
    long isn;
    public GameObject objHave;
    public GameObject objEquip;
    public GameObject objDispatch;
    public UILabel uiName;
    public UILabel uiDesc;
    public UISprite uiImage;
    public UILabel uiLevel;
    public UILabel uiPercent;
    public UISlider uiGage;
    public GameObject objSkill;
    public UILabel uiSkillName;
    public UILabel uiSkillDesc;
    public UILabel[] uiOptionValue;
    public GameObject[] objMoneyIcon;
    public UILabel uiMoney;
    public GameObject[] objTitleDesc;
    public GameObject[] objBtnType;

    /// <summary>
    /// info and count are only filled in shop mode, and BuyBtnClick passes them on to SetBuyItemId.
    /// </summary>
    dfShopInfo info;
    int factoryindex;
    int count;
    /// <summary>
    /// Holds the selection from before ChangeSkinBtnClick, and SaveAndGetUserInfo writes it back
    /// when it aborts early.
    /// </summary>
    long prevSelectedIsn;

    void Awake()
    {
        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        Init();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    void Init()
    {
        // Everything is hidden first because the popup can be entered again; each mode then turns
        // on only its own title, button and marker.
        objHave.SetActive(false);
        objEquip.SetActive(false);
        objDispatch.SetActive(false);
        // Index 0 of objTitleDesc and objBtnType belongs to owned mode and index 1 to shop mode,
        // so both arrays need at least two entries.
        for (int i = 0; i < 2; ++i)
        {
            objTitleDesc[i].SetActive(false);
            objBtnType[i].SetActive(false);
        }

        int exp = 0;
        int level = 0;
        int expper = 0;
        // Reset so shop mode has no character. Later checks compare against this 0.
        isn = 0;
        if (LobbyUI.instance.iPlaceView == 0)
        {
            isn = LobbyUI.instance.iViewCharacterIsn;
            LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);
            itemCode = lobbyPlayer.GetCharacterItemCode();

            objBtnType[0].SetActive(true);

            exp = lobbyPlayer.PlayerEXP;
            level = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.Character1, exp);
            expper = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, exp);

            uiLevel.text = level.ToString();
            uiPercent.text = expper.ToString();
            // The percent runs from 0 to 100 and the slider from 0 to 1, so 45 becomes 0.45.
            uiGage.value = (float)expper * 0.01f;
        }
        else if (LobbyUI.instance.iPlaceView == 1)
        {
            itemCode = LobbyUI.instance.strViewCharacterCode;

            objTitleDesc[1].SetActive(true);
            objBtnType[1].SetActive(true);

            dfExpTableInfo exptable = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>(1);

            // A table with 30 rows gives level 30 and reads exp from row 29, the last one, so the
            // gauge shows the top level.
            level = exptable.Table.Length; //최대 레벨
            exp = exptable.Table[level - 1].exp;
            expper = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, exp); ;

            uiLevel.text = level.ToString();
            uiPercent.text = expper.ToString();
            uiGage.value = ((float)expper * 0.01f);
        }

        // This one factory index drives the shop lookup, the character and item records, and the
        // icon.
        factoryindex = Util.ItemCodeToFactoryItem<dfItemInfo>(itemCode).iFactoryIndex;

        if (LobbyUI.instance.iPlaceView == 1)
        {
            dfShopInfo shopinfo = Core.Presenter.Get<SFManager>().GetShopInfo(factoryindex);
            info = shopinfo;
            count = info.iItemCount;

            for (int i = 0; i < objMoneyIcon.Length; ++i)
            {
                objMoneyIcon[i].SetActive(false);
            }

            // iSellType counts from 1 into objMoneyIcon, so 2 shows objMoneyIcon[1]. A value of 0
            // leaves every icon hidden.
            if (shopinfo.iSellType != 0) objMoneyIcon[shopinfo.iSellType - 1].SetActive(true);

            uiMoney.text = shopinfo.iSellPrice.ToString();
        }

        dfCharacterInfo factoryinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryindex);
        dfItemInfo iteminfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryindex);

        uiImage.spriteName = Assets.Scripts.Utility.UIUtil.GetCharIcon(factoryindex, "Inven");
        uiName.text = factoryinfo.strCharacterName;
        uiDesc.text = iteminfo.strDescription;

        // A negative slot means the character is not dispatched. The markers are checked in order:
        // dispatched, then equipped, then owned, and only the first match is shown. The dispatched
        // and equipped states also hide the equip button.
        bool dispatch = UIUtil.GetDispatchSlotForCharacter(isn) >= 0;
        if (dispatch)
        {
            objDispatch.SetActive(true);
            objBtnType[0].SetActive(false);
        }
        else if (EquipCheck())
        {
            objEquip.SetActive(true);
            objBtnType[0].SetActive(false);
        }
        else if (InvenCheck())
        {
            objHave.SetActive(true);
        }

        // Only the first skill index is used. A character with no skills looks up index 0. A null
        // result blanks both labels and does not switch objSkill on.
        int skill = factoryinfo.SkillIndices.Length > 0 ? factoryinfo.SkillIndices[0] : 0;
        dfSkillInfo skillinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skill);
        if (skillinfo != null)
        {
            objSkill.SetActive(true);
            uiSkillName.text = skillinfo.strRepresentName;
            uiSkillDesc.text = skillinfo.strDescription;
        }
        else
        {
            uiSkillName.text = string.Empty;
            uiSkillDesc.text = string.Empty;
        }

        // Stats use the level worked out above: the player's level in owned mode and the top table
        // level in shop mode.
        uiOptionValue[0].text = factoryinfo.GetStatus(level).MaxHealth.ToString();
        // Speed times 100 times 0.01 equals Speed. The format "#.#" keeps at most one decimal, so
        // 1.24 shows as "1.2".
        uiOptionValue[1].text = (factoryinfo.GetStatus(level).Speed * 100.0f * 0.01f).ToString("#.#");
    }

    //인벤에 캐리터 가지고 있는지 체크
    bool InvenCheck()
    {
        // Returns true if any lobby player holds the same item code, whatever its isn. Owning any
        // copy therefore counts as owned.
        foreach (KeyValuePair<long, LobbyPlayer> pair in Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers())
        {
            if (pair.Value.CharacterInvenData.itemcode == itemCode)
            { return true;  }
        }

        return false;
    }

    bool EquipCheck()
    {
        var uObj = Core.Singleton.Get<GameRegistry>().User;
        // A nonzero UserSkin that matches isn counts as equipped. So does a match with the
        // selected character.
        if (isn == uObj.UserSkin && uObj.UserSkin != 0)
            return true;
        if (isn == uObj.lSelectedCharacterISN)
            return true;

        return false;
    }

    void UpdatePopUpInfo()
    {
        // Runs the same marker choice as Init after an equip, without rebuilding any labels.
        objHave.SetActive(false);
        objEquip.SetActive(false);
        objDispatch.SetActive(false);

        bool dispatch = UIUtil.GetDispatchSlotForCharacter(isn) >= 0;
        if (dispatch)
        {
            objDispatch.SetActive(true);
        }
        else if (EquipCheck())
        {
            objEquip.SetActive(true);
            objBtnType[0].SetActive(false);
        }
        else if (InvenCheck())
        {
            objHave.SetActive(true);
        }
    }

    public void ChangeSkinBtnClick()
    {
        // Does nothing for a character that is already equipped, or in shop mode, where isn is 0.
        if (EquipCheck())
            return;

        if (isn == 0)
            return;
        // The stop popup blocks input while the server calls run, and PopUpClose in the callback
        // removes it.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);
        User userInfo = Core.Singleton.Get<GameRegistry>().User;
        {
            // The local selection is set before the server calls, so EquipCheck in the callback
            // sees the new character. The previous one is kept so a failed save can restore it.
            prevSelectedIsn = userInfo.lSelectedCharacterISN;
            userInfo.lSelectedCharacterISN = isn;
            // The callback ignores its flag. It refreshes the markers from the local selection and
            // closes the stop popup.
            StartCoroutine(SaveAndGetUserInfo(isn,
                (bool bSuccess) =>
                {
                    if (!bSuccess)
                    {
                    }
                    UpdatePopUpInfo();
                    GlobalUI.instance.PopUpClose();
                }));
        }
        
    }

    public void BuyBtnClick()
    {
        // An item already owned gets a message instead of a purchase.
        if (InvenCheck())
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Assets.Scripts.Utility.Util.GetStringLanguageTable(93));
            return;
        }

        // The shop data goes to SFManager before this popup closes, so the buy popup opened next
        // can use it.
        Core.Presenter.Get<SFManager>().SetBuyItemId(info, factoryindex, count);
        ClosePopUp();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Buy);
    }

    /// <summary>
    /// Each server step is awaited through yield return StartCoroutine. isSuccess is shared by all
    /// the callbacks and is checked after each step.
    /// </summary>
    IEnumerator SaveAndGetUserInfo(long isn, Action<bool> onComplete)
    {
        bool isSuccess = false;
        //장비 및 캐릭터 저장
        LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
        // Without a master-slot player there is no equipment to copy, so the selection is restored
        // and the routine stops.
        if (lPlayer == null)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Assets.Scripts.Utility.Util.GetStringLanguageTable(7162));
            Core.Singleton.Get<GameRegistry>().User.lSelectedCharacterISN = prevSelectedIsn;
            yield break;
        }

        // 보유중인 Equip을 복사한다
        EquipData equipdata = lPlayer.EquipData.Clone();

        // replace equip isn with isn
        equipdata.c_isn = (ObscuredLong)isn;

        // The cloned equipment, now pointing at the new character, is saved first. The skin is
        // saved after it.
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveEquipInfo(equipdata,
            (bool bSuccess) =>
            {
                isSuccess = bSuccess;
                if (!bSuccess)
                {
                }
            }
            ));
        // Both save failures restore prevSelectedIsn. Once the saves succeed, later fetch failures
        // leave the new selection in place.
        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Assets.Scripts.Utility.Util.GetStringLanguageTable(133));
            Core.Singleton.Get<GameRegistry>().User.lSelectedCharacterISN = prevSelectedIsn;
            yield break;
        }

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().SaveSkinEuqip(isn,
            (bool bSuccess) =>
            {
                isSuccess = bSuccess;
                if (!bSuccess)
                {
                }
            }
            ));
        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Assets.Scripts.Utility.Util.GetStringLanguageTable(133));
            Core.Singleton.Get<GameRegistry>().User.lSelectedCharacterISN = prevSelectedIsn;
            yield break;
        }

        //유저 정보 받기
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetUserInfo(
            (bool bSuccess) =>
            {
                isSuccess = bSuccess;
                if (!bSuccess)
                { }
                // The lobby and inventory pages are refreshed inside this callback, whether or not
                // the fetch succeeded.
                LobbyUI.instance.UpdateLobbyCharacter();
                LobbyUI.instance.UpdatePage();
                if (MainInven.instance != null)
                    MainInven.instance.UpdatePage();
            }
            ));
        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Assets.Scripts.Utility.Util.GetStringLanguageTable(133));
            yield break;
        }

        //캐릭터 받기
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetCharacterInfo(
            (bool bSuccess) =>
            {
                isSuccess = bSuccess;
            }
            ));
        if (!isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Assets.Scripts.Utility.Util.GetStringLanguageTable(133));
            yield break;
        }

        //장비 정보 받기
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetEquipInfo(
            (bool bSuccess) =>
            {
                isSuccess = bSuccess;
            }
            ));

        // The final message depends only on the equipment fetch.
        if (isSuccess)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Assets.Scripts.Utility.Util.GetStringLanguageTable(7139));
        }
        else
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Assets.Scripts.Utility.Util.GetStringLanguageTable(133));
        }
        // onComplete is only reached when every earlier check passed, and it always receives true.
        onComplete(true);
    }
}
