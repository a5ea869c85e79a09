/*
 * Draws one owned character skin in a pooled list used in two modes: picking the main character
 * (clickType 0) or picking a dispatch member in the character select popup (clickType 1). SetItem
 * resolves the lobby player by isn, fills image, name and description from factory data, resets
 * the equip, dispatch and select markers, then UpdateItemEnable shows the relevant marker and
 * locks selection for characters already in use. Select clicks write the chosen isn to the store
 * of that mode. ChangeSkinBtnClick makes this character the master slot and saves it through a
 * coroutine.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

public class SkinItem : HM_ScrollObject
{
    long itemIsn;
    public UISprite uiImage;
    public UILabel uiName;
    public UILabel uiDate;
    public UILabel uiBtnText;
    public GameObject objBtnOff;
    public UIButton uiBtn;
    public GameObject objDisable;
    public GameObject objEquip;
    public GameObject objDispatch;
    public GameObject objSelect;
    public UIToggle uiToggle;
    public UILabel uiDesc;

    int clickType = 0; // 0 : 캐릭터 선택, 1 : 파견 멤버 선택 (수정 시 POP_CharacterSelect, RaidManagementUI와 연동 체크)

    System.TimeSpan updateTimeValue = new System.TimeSpan(0, 0, 0, 0, 500);        // 갱신주기
    System.DateTime updateTime = new System.DateTime();
    /// <summary>
    /// Any exception, such as an index outside isnlist, is swallowed and the cell keeps its
    /// previous contents.
    /// </summary>
    public override void Draw(object data, poolingInfo drawData)
    {
        try
        {
            var tempData = GetReference<stCharSelectList>(data);
            SetItem(tempData.isnlist[drawData.dataIndex], tempData.clickType);
        }
        catch
        {
        }
    }

    public void SetItem(long isn, int _clickType = 0)
    {
        clickType = _clickType;

        itemIsn = isn;
        var player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);
        // One factory index keys both character and item tables and builds the sprite name, e.g.
        // index 1003 gives "C_Slot_1003".
        var factoryindex = SFManager.GetFactoryIndexFromItemCode(player.GetCharacterItemCode());

        var charinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryindex);
        var iteminfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryindex);
        int exp = player.PlayerEXP;
        int currlevel = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.Character1, exp);
        int percent = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Character1, exp);
        uiImage.spriteName = "C_Slot_" + factoryindex.ToString();
        uiName.text = charinfo.strCharacterName;

        if (uiDesc != null)
        {
            uiDesc.text = iteminfo.strDescription;
        }

        // Markers are reset each call because pooled cells are reused; UpdateItemEnable turns the
        // right ones back on.
        if (objEquip != null)
        {
            objEquip.SetActive(false);
        }

        if (objDispatch != null)
        {
            objDispatch.SetActive(false);
        }

        if (objSelect != null)
        {
            objSelect.SetActive(false);
        }

        // In dispatch mode the select mark follows the popup's currently chosen isn.
        if (clickType == 1)
        {
            var select = (POP_CharacterSelect)GlobalUI.instance.FindPopup(EPopUpMenu.POP_SelectCharacter);
            objSelect.SetActive(select.iSelectedSkinIsn == itemIsn);
        }

        UpdateItemEnable();

        // Toggle is only synced while its object is active; its value comes from the mode's
        // current selection.
        if (uiToggle != null && uiToggle.gameObject.activeSelf)
        {
            uiToggle.value = IsSelectCharacter(isn);
        }
    }

    bool IsSelectCharacter(long isn)
    {
        if (clickType == 0)
        {
            return isn == MainCharacterInven.instance.iSelectedSkinIsn;
        }
        else if (clickType == 1)
        {
            var popCharSelect = (POP_CharacterSelect)GlobalUI.instance.FindPopup(EPopUpMenu.POP_SelectCharacter);
            return isn == popCharSelect.iSelectedSkinIsn;
        }
        return false;
    }

    public void UpdateItemEnable()
    {
        bool isMainCharacter = this.isMainCharacter();
        // A slot index of 0 or more means the character sits in a dispatch slot; that marker wins
        // over the equip marker when both apply.
        bool isDispatchCharacter = (UIUtil.GetDispatchSlotForCharacter(itemIsn) >= 0);

        if (isDispatchCharacter)
        {
            objDispatch.SetActive(true);
        }
        else if (isMainCharacter)
        {
            objEquip.SetActive(true);
        }

        // Characters already in use as main or dispatch cannot be picked: button and toggle are
        // disabled.
        bool canSelectable = !(isMainCharacter || isDispatchCharacter);
        if (uiBtn != null)
        {
            uiBtn.enabled = canSelectable;
        }
        if (uiToggle != null)
        {
            uiToggle.enabled = canSelectable;
        }
    }

    /// <summary>
    /// True only when itemIsn equals lSelectedCharacterISN and UserSkin is either 0 or equal to
    /// itemIsn; e.g. UserSkin 0 with matching selection gives true, and a different non-zero
    /// UserSkin gives false.
    /// </summary>
    private bool isMainCharacter()
    {
        User _user = Core.Singleton.Get<GameRegistry>().User;
        if (itemIsn != _user.UserSkin && _user.UserSkin != 0)
        {
            return false;
        }

        if (itemIsn != _user.lSelectedCharacterISN)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Dispatch mode passes this isn while the select mark is on, and 0 otherwise.
    /// </summary>
    public void SelectSkinBtnClick()
    {
        if (clickType == 0)
        {
            MainCharacterInven.instance.iSelectedSkinIsn = itemIsn;
        }
        else if (clickType == 1)
        {
            var select = (POP_CharacterSelect)GlobalUI.instance.FindPopup(EPopUpMenu.POP_SelectCharacter);
            select.Select_Character(objSelect.activeSelf ? itemIsn : 0);
        }
    }

    /// <summary>
    /// The blocking popup opens first; the registry slot and the user's selected ISN are changed
    /// before saving, and the callback refreshes the lobby character and closes the popup whatever
    /// the result, showing the message only on success.
    /// </summary>
    public void ChangeSkinBtnClick()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);
        User _user = Core.Singleton.Get<GameRegistry>().User;

        Core.Singleton.Get<GameRegistry>().SetLobbyPlayerNewIsn(UserSlotType.Master, itemIsn);
        _user.lSelectedCharacterISN = itemIsn;
        StartCoroutine(LobbyUI.instance.SaveEquipInfo(UserSlotType.Master, (bSuccess) =>
        {
            LobbyUI.instance.UpdateLobbyCharacter();
            GlobalUI.instance.PopUpClose();
            if (bSuccess)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7139));
            }
        }));
    }

    private void Update()
    {
    }

    private void UpdateRemainTimer()
    {
    }
}
