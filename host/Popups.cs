// The host's part of the popup and page prefabs: the widgets whose number or place the prefab
// decides (tabs, grids, buttons, children found by path), which a blank popup or page cannot guess.
using UnityEngine;

public static class Popups
{
    /// <summary>
    /// Adds the popups to the object carrying GlobalUI, inactive until they are opened.
    /// </summary>
    public static void Build(Transform globalUI)
    {
        BuildChat(globalUI);
        BuildMatchMaking(globalUI);
        BuildRewardWindow(globalUI);
        BuildAttendance(globalUI);
        BuildMail(globalUI);
        BuildSendTroops(globalUI);
        BuildGachaResult(globalUI);
        BuildCharacterSelect(globalUI);
        BuildWeaponSelect(globalUI);
    }

    // The dispatch's character choice: a list of the character rows.
    private static void BuildCharacterSelect(Transform globalUI)
    {
        POP_CharacterSelect select = Popup<POP_CharacterSelect>(EPopUpMenu.POP_SelectCharacter, globalUI);
        select.uiScrollView = Pages.ScrollList<SkinItem>("CharacterList", select.transform);
        GlobalUI.AddBlankWidgets(select);
    }

    // The weapon choice: a list of weapon rows and a tab for all weapons and each weapon type.
    private static void BuildWeaponSelect(Transform globalUI)
    {
        POP_WeaponSelect select = Popup<POP_WeaponSelect>(EPopUpMenu.POP_SelectWeapon, globalUI);
        select.objWeaponInvenScrollView = Pages.ScrollList<WH_WeaponItem>("WeaponList", select.transform);
        select.uiWeaponInventoryToggle = new UIToggle[5];
        for (int i = 0; i < select.uiWeaponInventoryToggle.Length; i++)
            select.uiWeaponInventoryToggle[i] = Child("Tab" + i, select.transform).AddComponent<UIToggle>();
        GlobalUI.AddBlankWidgets(select);
    }

    // The single draw's result: the item drawn and the money icons of the retry price (gold,
    // jewel, cash, points).
    private static void BuildGachaResult(Transform globalUI)
    {
        PopGachaResultOne result = Popup<PopGachaResultOne>(EPopUpMenu.POP_GachaResultOne, globalUI);
        result.objMoneyIcon = new GameObject[4];
        for (int i = 0; i < result.objMoneyIcon.Length; i++)
            result.objMoneyIcon[i] = Child("Money" + i, result.transform);
        Transform item = Child("Item", result.transform).transform;
        result.SingleData = new PopGachaResultOne.GachaItem
        {
            uiImage = Child("Image", item).AddComponent<UISprite>(), uiName = Child("Name", item).AddComponent<UILabel>(),
            uiCount = Child("Count", item).AddComponent<UILabel>(), uiLevel = Child("Level", item).AddComponent<UILabel>(),
            uiGradeTxt = Child("GradeText", item).AddComponent<UILabel>(), uiGrade = Child("Grade", item).AddComponent<UISprite>(),
            objCart = Child("Cartridge", item), objCount = Child("CountGroup", item),
        };
        GlobalUI.AddBlankWidgets(result);
    }

    // The dispatch popup: its main and entry pages and the chosen-or-not states of the weapon and
    // the character.
    private static void BuildSendTroops(Transform globalUI)
    {
        POP_SendTroopsMain troops = Popup<POP_SendTroopsMain>(EPopUpMenu.POP_SendTroopsMain, globalUI);
        troops.page = new[] { Child("Main", troops.transform), Child("Entry", troops.transform) };
        troops.weaponState = new[] { Child("WeaponOn", troops.transform), Child("WeaponOff", troops.transform) };
        troops.characterState = new[] { Child("CharacterOn", troops.transform), Child("CharacterOff", troops.transform) };
        troops.mainScrollview = Pages.ScrollList<SendTroopItem>("SlotList", troops.page[0].transform, row =>
        {
            row.btGroup = new UIButton[4];
            for (int i = 0; i < row.btGroup.Length; i++)
                row.btGroup[i] = Child("Button" + i, row.transform).AddComponent<UIButton>();
        });
        troops.entryScrollview = Pages.ScrollList<SendTroopMapItem>("MapList", troops.page[1].transform);
        GlobalUI.AddBlankWidgets(troops);
    }

    // The mailbox: a tab for each mail type (the locker first) and a grid of mail rows.
    private static void BuildMail(Transform globalUI)
    {
        PopMail mail = Popup<PopMail>(EPopUpMenu.POP_Mail, globalUI);
        for (int i = 0; i < 3; i++)
        {
            tMailCategoryInfo category = new tMailCategoryInfo((PopMail.EMailType)i);
            GameObject tab = Child("Tab" + i, mail.transform);
            category.bt_toggle = tab.AddComponent<UIToggle>();
            category.bt_toggle.startsActive = i == 0;
            category.s_newmark = Child("New", tab.transform).AddComponent<UISprite>();
            category.l_count = Child("Count", tab.transform).AddComponent<UILabel>();
            mail.categorys.Add(category);
        }
        GameObject row = Child("MailItem", mail.transform);
        row.SetActive(false);
        GlobalUI.AddBlankWidgets(row.AddComponent<MailItem>());
        GameObject scroll = Child("Scroll", mail.transform);
        mail.createMail = new CreateMail { scrollview = scroll.AddComponent<UIScrollView>() };
        mail.createMail.lobbygrid = Child("Grid", scroll.transform).AddComponent<LobbyGrid>();
        mail.createMail.lobbygrid.gameObject.AddComponent<UIGrid>();
        mail.createMail.lobbygrid.itemPrefab = row;
        GlobalUI.AddBlankWidgets(mail);
    }

    // The reward window: its two layouts (one reward, a list of rewards) of reward slots, and
    // its OK buttons.
    private static void BuildRewardWindow(Transform globalUI)
    {
        Pop_SingleGetWnd reward = Popup<Pop_SingleGetWnd>(EPopUpMenu.POP_SingleGetWnd, globalUI);
        reward.objGetWndType = new GameObject[2];
        reward.bt_ok = new UIButton[2];
        for (int i = 0; i < 2; i++)
        {
            reward.objGetWndType[i] = Child("Window" + i, reward.transform);
            reward.objGetWndType[i].AddComponent<UIGrid>();
            for (int j = 0; j < 10; j++)
            {
                GlobalUI.AddBlankWidgets(Child("Slot" + j, reward.objGetWndType[i].transform).AddComponent<PopMailRewardItem>());
            }
            reward.bt_ok[i] = Child("OK" + i, reward.transform).AddComponent<UIButton>();
        }
        GlobalUI.AddBlankWidgets(reward);
    }

    // The daily attendance calendar: a cell a day.
    private static void BuildAttendance(Transform globalUI)
    {
        PopAttendance attendance = Popup<PopAttendance>(EPopUpMenu.POP_Attendance, globalUI);
        attendance.Items = new AttendanceItem[7];
        for (int i = 0; i < attendance.Items.Length; i++)
        {
            attendance.Items[i] = Child("Day" + (i + 1), attendance.transform).AddComponent<AttendanceItem>();
            GlobalUI.AddBlankWidgets(attendance.Items[i]);
        }
        GlobalUI.AddBlankWidgets(attendance);
    }

    // The lobby chat: a tab and a scrolled grid of lines for each chat type (all, clan, whisper).
    private static void BuildChat(Transform globalUI)
    {
        PopChat chat = Popup<PopChat>(EPopUpMenu.POP_Chat, globalUI);
        chat.objTypeToggle = new UIToggle[3];
        chat.objGrid = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            chat.objTypeToggle[i] = Child("Tab" + i, chat.transform).AddComponent<UIToggle>();
            GameObject scroll = Child("Scroll" + i, chat.transform);
            scroll.AddComponent<UIScrollView>();
            chat.objGrid[i] = Child("Grid", scroll.transform);
            chat.objGrid[i].AddComponent<UIGrid>();
            chat.objGrid[i].AddComponent<LobbyGrid>();
        }
        GlobalUI.AddBlankWidgets(chat);
        chat.uiInput.label = chat.uiInputField;
    }

    // The matchmaking wait: one cancel button.
    private static void BuildMatchMaking(Transform globalUI)
    {
        PopMatchMaking matchMaking = Popup<PopMatchMaking>(EPopUpMenu.POP_MatchMaking, globalUI);
        matchMaking.uiCancel_btn = new[] { Child("Cancel_Bt", matchMaking.transform).AddComponent<UIButton>() };
        GlobalUI.AddBlankWidgets(matchMaking);
    }

    /// <summary>
    /// The lobby UI prefab holds the party page, whose widget groups find their widgets by path.
    /// </summary>
    public static void GivePrefab(string path, GameObject prefab)
    {
        if (prefab.name != "LobbyUI")
            return;
        GameObject go = Child(ELobbyPage.MultiPVP_Party.ToString(), prefab.transform);
        go.SetActive(false);
        MultiPvP_Party party = go.AddComponent<MultiPvP_Party>();
        party.uiScrollView.mainGO.AddComponent<UIScrollView>();
        GameObject grid = Child("Grid", party.uiScrollView.mainGO.transform);
        grid.AddComponent<UIGrid>();
        grid.AddComponent<LobbyGrid>();
        GameObject chatArea = Child("Chat Area", party.uiChatting.mainGO.transform);
        chatArea.AddComponent<UITextList>();
        Child("Label", chatArea.transform).AddComponent<UILabel>();
        Child("Chat Input", party.uiChatting.mainGO.transform).AddComponent<UIInput>();
        Transform bottom = Child("Bottom", party.uiBasicInfo.mainGO.transform).transform;
        Transform start = Child("GameStart_Bt", bottom).transform;
        Transform ready = Child("GameReady_Bt", bottom).transform;
        foreach (string state in new[] { "On", "Off" })
        {
            Child(state, start);
            Child(state, ready);
        }
        Child("Ready", ready);
        Child("SkillSetting_Bt", bottom).AddComponent<UIButton>();
        Child("Inven_Bt", bottom).AddComponent<UIButton>();
    }

    private static T Popup<T>(EPopUpMenu menu, Transform globalUI) where T : PopUpPage
    {
        GameObject go = Child(menu.ToString(), globalUI);
        go.SetActive(false);
        go.AddComponent<PopUpEnum>().pop = menu;
        return go.AddComponent<T>();
    }

    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }
}
