// The host's part of the popup and page prefabs: the widgets whose number or place the prefab
// decides (tabs, grids, buttons, children found by path), which a blank popup or page cannot guess.
using Assets.Scripts.Clan;
using UnityEngine;

/// <summary>
/// Builds the host's popup and page objects in code: each popup gets an inactive child of the
/// GlobalUI object with its marker and component, then its prefab-specific widgets, then
/// GlobalUI.AddBlankWidgets. The helpers (Child, Panel, Shaped, Tabs, SortColumns, ClanList,
/// RowGrid) only ever create new objects, except where Shaped reuses a path step it has already
/// made.
/// </summary>
public static class Popups
{
    /// <summary>
    /// Adds the popups to the object carrying GlobalUI, inactive until they are opened.
    /// </summary>
    public static void Build(Transform globalUI)
    {
        // The stack of the web-view popups (notices, events, the exit dialog), which takes the back key.
        Child("WebView", globalUI).AddComponent<WebViewPopupStack>();
        // Each Build method below adds its own children to globalUI, and Child appends a new child
        // after the existing ones, so this call order is also the order the popup objects appear
        // under globalUI.
        BuildChat(globalUI);
        BuildMatchMaking(globalUI);
        BuildRewardWindow(globalUI);
        BuildAttendance(globalUI);
        BuildMail(globalUI);
        BuildSendTroops(globalUI);
        BuildGachaResult(globalUI);
        BuildGachaTen(globalUI);
        BuildCharacterSelect(globalUI);
        BuildWeaponSelect(globalUI);
        BuildClanPopups(globalUI);
        BuildSkillSetting(globalUI);
        BuildNickname(globalUI);
        BuildVip(globalUI);
        BuildPackageItemBuy(globalUI);
        BuildMoney(globalUI);
        BuildWeaponDetail(globalUI);
        BuildCharacterDetail(globalUI);
        BuildTicketWeaponSelect(globalUI);
    }

    // The weapon detail: the equipped weapon (left) and the chosen one (right), each panel with
    // its eight stat lines and their arrows; the direct equip: the chosen weapon and the weapons
    // in slots A and B.
    private static void BuildWeaponDetail(Transform globalUI)
    {
        // Popup gives back the component on an inactive object named after the enum value; every
        // field set below is in place before the popup is first activated.
        PopWeaponChange detail = Popup<PopWeaponChange>(EPopUpMenu.POP_WeaponDetailView, globalUI);
        // Two panels: index 0 is named "Slot0" and index 1 "Slot1".
        detail.WeaponSlot = new PopWeaponChange.WeaponSlotData[2];
        for (int i = 0; i < detail.WeaponSlot.Length; i++)
        {
            // Panel makes the "SlotN" child and one child per public widget or GameObject field of
            // WeaponSlotData, so slot.uiName used two lines down exists only if it is such a
            // field.
            PopWeaponChange.WeaponSlotData slot = detail.WeaponSlot[i] = Panel<PopWeaponChange.WeaponSlotData>("Slot" + i, detail.transform);
            // An empty array rather than null, so any loop over the grade objects runs zero times.
            slot.objGrade = new GameObject[0];
            // The arrays are created inline and filled by StatLines; uiName's parent is the
            // "SlotN" object Panel made, so Option0..Option7 sit beside the slot's other widgets.
            StatLines(slot.uiOption = new UILabel[8], slot.objArrow = new GameObject[8], slot.uiName.transform.parent);
        }
        // Runs after the fields above are set, so it sees the slots and stat lines already in
        // place.
        GlobalUI.AddBlankWidgets(detail);
        PopWeaponDirectChange direct = Popup<PopWeaponDirectChange>(EPopUpMenu.POP_WeaponDirectChange, globalUI);
        // The direct-equip panels are named "SlotA" and "SlotB" instead of indexed, and get no
        // stat lines.
        direct.EquipWeaponSlot = new[] { Panel<PopWeaponDirectChange.WeaponSlotData>("SlotA", direct.transform), Panel<PopWeaponDirectChange.WeaponSlotData>("SlotB", direct.transform) };
        GlobalUI.AddBlankWidgets(direct);
    }

    // A panel's stat lines, each with its arrow.
    private static void StatLines(UILabel[] options, GameObject[] arrows, Transform parent)
    {
        // The loop is driven by options.Length, so arrows must be at least as long; both callers
        // pass two arrays of 8, giving Option0..Option7.
        for (int j = 0; j < options.Length; j++)
        {
            options[j] = Child("Option" + j, parent).AddComponent<UILabel>();
            // Each arrow is a child of its label, so it moves and hides together with that line.
            arrows[j] = Child("Arrow" + j, options[j].transform);
        }
    }

    // The character detail: its two stat lines, the remaining time in its own group, the shop
    // layout's money icons (gold, jewel, cash, points) and level toggles (1, max); the compare:
    // two character panels with their eight stat lines and arrows, and each side's current and
    // max toggles.
    private static void BuildCharacterDetail(Transform globalUI)
    {
        PopCharacterDetailView detail = Popup<PopCharacterDetailView>(EPopUpMenu.POP_CharacterDetailView, globalUI);
        // Two labels directly under the popup: index 0 is "Option0", index 1 is "Option1".
        detail.uiOptionValue = new[] { Child("Option0", detail.transform).AddComponent<UILabel>(), Child("Option1", detail.transform).AddComponent<UILabel>() };
        // Child returns a GameObject, so its transform is taken to nest "RemainTime" inside
        // "Remain".
        detail.uiRemainTime = Child("RemainTime", Child("Remain", detail.transform).transform).AddComponent<UILabel>();
        // Four icons named Money0..Money3, index i matching child "Money" + i.
        detail.objMoneyIcon = new GameObject[4];
        for (int i = 0; i < detail.objMoneyIcon.Length; i++)
            detail.objMoneyIcon[i] = Child("Money" + i, detail.transform);
        // Tabs makes "Tab0" and "Tab1" with a UIToggle each, directly under the popup; no toggle
        // group is set.
        detail.uiLevelToggle = Tabs(2, detail.transform);
        GlobalUI.AddBlankWidgets(detail);
        PopCharacterChange change = Popup<PopCharacterChange>(EPopUpMenu.POP_CharacterChange, globalUI);
        change.CharacterSlot = new PopCharacterChange.CharacterSlotData[2];
        for (int i = 0; i < change.CharacterSlot.Length; i++)
        {
            // Same build as the weapon panels: "Slot0" and "Slot1", each with the fields of
            // CharacterSlotData as children.
            PopCharacterChange.CharacterSlotData slot = change.CharacterSlot[i] = Panel<PopCharacterChange.CharacterSlotData>("Slot" + i, change.transform);
            // Again needs uiName to be a component field that Panel filled, or reading its parent
            // throws.
            StatLines(slot.uiOption = new UILabel[8], slot.objArrow = new GameObject[8], slot.uiName.transform.parent);
        }
        // The left and right toggles both use the names Tab0 and Tab1, kept apart by their "Left"
        // and "Right" parents.
        change.uiLeftToggle = Tabs(2, Child("Left", change.transform).transform);
        change.uiRightToggle = Tabs(2, Child("Right", change.transform).transform);
        GlobalUI.AddBlankWidgets(change);
    }

    // The selection ticket's weapon choice: the grid of weapon rows in its scroll view.
    private static void BuildTicketWeaponSelect(Transform globalUI)
    {
        PopWeaponSelect select = Popup<PopWeaponSelect>(EPopUpMenu.POP_WeaponSelect, globalUI);
        // ClanList returns the "ScrollView" object; Find("Grid") looks only among its direct
        // children and gets the grid ClanList made, with its UIGrid and LobbyGrid.
        select.objGrid = ClanList(select.transform).transform.Find("Grid").gameObject;
        GlobalUI.AddBlankWidgets(select);
    }

    // A panel of widgets (a class or a struct): each widget or object field a child of its type.
    internal static T Panel<T>(string name, Transform parent) where T : new()
    {
        // The value is boxed into an object once so FieldInfo.SetValue writes into that box; for a
        // struct T, setting fields on a plain T variable would change a temporary copy and lose
        // every assignment.
        object panel = new T();
        // All widget children go under one object named by the caller, for example "Slot0".
        Transform at = Child(name, parent).transform;
        // GetFields() with no flags returns only public fields, so private widget fields stay
        // unset.
        foreach (System.Reflection.FieldInfo field in typeof(T).GetFields())
        {
            // A field of any Component type becomes a child named after the field carrying that
            // component, for example a UILabel field "uiName" gives child "uiName" with a UILabel;
            // GameObject fields get a bare child, and all other fields keep their default.
            if (typeof(Component).IsAssignableFrom(field.FieldType))
                field.SetValue(panel, Child(field.Name, at).AddComponent(field.FieldType));
            else if (field.FieldType == typeof(GameObject))
                field.SetValue(panel, Child(field.Name, at));
        }
        // Unboxes the filled box; for a struct this yields a copy carrying every field set above.
        return (T)panel;
    }

    // The currency shop: a scrolled grid and a tab for each of stamina, gold and jewels.
    private static void BuildMoney(Transform globalUI)
    {
        // Three pages sharing index i: scroll "Money" + i, its grid, and tab "Tab" + i.
        PopMoney money = Popup<PopMoney>(EPopUpMenu.POP_Money, globalUI);
        // objGrid holds the grid objects and uiSlotToggle the tab objects, both as GameObjects
        // rather than components.
        money.objGrid = new GameObject[3];
        money.uiSlotToggle = new GameObject[3];
        // The literal 3 sizes both loops' work; the arrays above must stay at least this long.
        for (int i = 0; i < 3; i++)
        {
            GameObject scroll = Child("Money" + i, money.transform);
            // Each grid sits inside its own scroll view, so each currency page scrolls on its own.
            scroll.AddComponent<UIScrollView>();
            money.objGrid[i] = Child("Grid", scroll.transform);
            money.objGrid[i].AddComponent<UIGrid>();
            money.objGrid[i].AddComponent<LobbyGrid>();
            money.uiSlotToggle[i] = Child("Tab" + i, money.transform);
            // Giving the three tabs the same nonzero NGUI toggle group makes them exclusive:
            // turning one on turns the others off.
            money.uiSlotToggle[i].AddComponent<UIToggle>().group = 1;
        }
        GlobalUI.AddBlankWidgets(money);
    }

    // The VIP benefits: a scrolled grid of benefit rows and one of one-time reward rows.
    private static void BuildVip(Transform globalUI)
    {
        // Both grids use the VipPassiveItem row, but RowGrid makes a separate template under each
        // scroll view.
        PopVip vip = Popup<PopVip>(EPopUpMenu.POP_Vip, globalUI);
        vip.Passivelobbygrid = RowGrid<VipPassiveItem>("Passive", vip.transform);
        vip.OnceRewardlobbygrid = RowGrid<VipPassiveItem>("OnceReward", vip.transform);
        GlobalUI.AddBlankWidgets(vip);
    }

    /// <summary>
    /// Builds scroll view "name" &gt; "Panel" &gt; "Grid", plus a hidden row template named after
    /// T, and returns the grid's LobbyGrid pointing at that template.
    /// </summary>
    private static LobbyGrid RowGrid<T>(string name, Transform parent) where T : MonoBehaviour
    {
        GameObject scroll = Child(name, parent);
        scroll.AddComponent<UIScrollView>();
        // The grid sits two levels under the scroll view, inside "Panel".
        GameObject grid = Child("Grid", Child("Panel", scroll.transform).transform);
        grid.AddComponent<UIGrid>();
        // The template is a child of the scroll view, not of the grid, so the grid does not count
        // it among its rows.
        GameObject row = Child(typeof(T).Name, scroll.transform);
        // Kept inactive so the template itself never shows.
        row.SetActive(false);
        // The row's component gets its blank widgets before it is used as the template, so
        // anything copied from it starts with them.
        GlobalUI.AddBlankWidgets(row.AddComponent<T>());
        // Added after UIGrid on the same object; its itemPrefab is the hidden template.
        LobbyGrid lobbyGrid = grid.AddComponent<LobbyGrid>();
        lobbyGrid.itemPrefab = row;
        return lobbyGrid;
    }

    // The package contents: four item slots and the four currency icons.
    private static void BuildPackageItemBuy(Transform globalUI)
    {
        // Four slots sharing index i: "Item" + i, its PackSlot entry, and "Money" + i.
        PopPackageItemBuy package = Popup<PopPackageItemBuy>(EPopUpMenu.POP_PackageItemBuy, globalUI);
        package.objItem = new GameObject[4];
        package.PackSlot = new PopPackageItemBuy.PackSlotItem[4];
        package.objMoneyIcon = new GameObject[4];
        // The literal 4 matches the three arrays created just above; changing one means changing
        // all four.
        for (int i = 0; i < 4; i++)
        {
            // The assignment stores the object in objItem[i] and keeps its transform, under which
            // Image, Count, Grade and Name are made.
            Transform slot = (package.objItem[i] = Child("Item" + i, package.transform)).transform;
            package.PackSlot[i] = new PopPackageItemBuy.PackSlotItem
            {
                uiImage = Child("Image", slot).AddComponent<UISprite>(), uiCount = Child("Count", slot).AddComponent<UILabel>(),
                uiGrade = Child("Grade", slot).AddComponent<UISprite>(), uiName = Child("Name", slot).AddComponent<UILabel>(),
            };
            package.objMoneyIcon[i] = Child("Money" + i, package.transform);
        }
        // Called after the PackSlot entries are built, since they are created with new and not
        // through Panel.
        GlobalUI.AddBlankWidgets(package);
    }

    // The nickname entry: typing calls ChangeName, which switches the OK button (and its collider);
    // submitting calls EnterInput.
    private static void BuildNickname(Transform globalUI)
    {
        // The OK button is a direct child "OK" of the popup.
        PopNickname nickname = Popup<PopNickname>(EPopUpMenu.POP_Nickname, globalUI);
        // An NGUI button takes clicks through a collider, so the BoxCollider added next is what
        // lets it be pressed.
        nickname.bt_ok = Child("OK", nickname.transform).AddComponent<UIButton>();
        nickname.bt_ok.gameObject.AddComponent<BoxCollider>();
        // uiinput is not set by any line above, and is first read only after this call.
        GlobalUI.AddBlankWidgets(nickname);
        // The input's label is a child "Label" of the input's own object.
        nickname.uiinput.label = Child("Label", nickname.uiinput.transform).AddComponent<UILabel>();
        // Both handlers are added to NGUI's EventDelegate lists, so they run in addition to
        // anything already in them.
        nickname.uiinput.onChange.Add(new EventDelegate(nickname.ChangeName));
        nickname.uiinput.onSubmit.Add(new EventDelegate(nickname.EnterInput));
    }

    // The skill choice: the grid of skill rows (each with its practice and owned looks) and the
    // images of the equipped slots.
    private static void BuildSkillSetting(Transform globalUI)
    {
        // The skill tab is built by SkillTab and stored before the popup's blank widgets are
        // added.
        POP_SkillSetting setting = Popup<POP_SkillSetting>(EPopUpMenu.POP_SkillSetting, globalUI);
        setting.skillTab = SkillTab(setting.transform);
        GlobalUI.AddBlankWidgets(setting);
    }

    /// <summary>
    /// Skill_Tab is made with new, not AddComponent; its mainGO "SkillTab" holds the row template,
    /// the grid and the slot images as siblings.
    /// </summary>
    private static Skill_Tab SkillTab(Transform parent)
    {
        Skill_Tab tab = new Skill_Tab { mainGO = Child("SkillTab", parent) };
        // The template "SkillItem" is a sibling of "Grid", not its child, so the grid never lays
        // it out.
        GameObject row = Child("SkillItem", tab.mainGO.transform);
        // Inactive so the template itself never shows.
        row.SetActive(false);
        SkillItem skill = row.AddComponent<SkillItem>();
        // Index 0 is the "Practice" look and index 1 the "Owned" look.
        skill.uiType = new[] { Child("Practice", row.transform), Child("Owned", row.transform) };
        GlobalUI.AddBlankWidgets(skill);
        GameObject grid = Child("Grid", tab.mainGO.transform);
        grid.AddComponent<UIGrid>();
        // The LobbyGrid shares the grid object with UIGrid and uses the hidden row as its
        // itemPrefab.
        tab.skillGrid = grid.AddComponent<LobbyGrid>();
        tab.skillGrid.itemPrefab = row;
        // Sized by Skill_Tab.SlotCount, giving children Slot0 up to Slot(SlotCount - 1).
        tab.uiSlotImage = new UISprite[Skill_Tab.SlotCount];
        for (int i = 0; i < tab.uiSlotImage.Length; i++)
            tab.uiSlotImage[i] = Child("Slot" + i, tab.mainGO.transform).AddComponent<UISprite>();
        return tab;
    }

    // The clan's member, ranking, board and mark popups: each list a scroll view with its grid of
    // rows, the sort columns with their direction marks, and the tabs.
    private static void BuildClanPopups(Transform globalUI)
    {
        // Each clan popup below follows the same order: Popup, its widget groups, then
        // AddBlankWidgets.
        PopClan_MemberInfo members = Popup<PopClan_MemberInfo>(EPopUpMenu.PopClan_MemberInfo, globalUI);
        // One sort column per sort key: the cast of eSortBy.Count sets how many toggles are made.
        members.uiTopbarButton = SortColumns((int)PopClan_MemberInfo.eSortBy.Count, members.transform);
        // Shaped builds a "UI_PageInfo" object; for "SubPage_01/Search/Search_Txt/Input_p:UIInput"
        // it walks SubPage_01, Search, Search_Txt and Input_p, making each missing step, then adds
        // a UIInput to Input_p.
        members.uiPageInfo = Shaped<PopClan_MemberInfo.UI_PageInfo>(members.transform, "SubPage_01/Search/Search_Txt/Input_p:UIInput", "SubPage_02/Count_Txt:UILabel");
        // Only mainGO is set on the scroll view group; its grid is the "Grid" child that ClanList
        // made.
        members.uiScrollView = new PopClan_MemberInfo.UI_ScrollView { mainGO = ClanList(members.transform) };
        GlobalUI.AddBlankWidgets(members);
        PopClan_RankInfo ranks = Popup<PopClan_RankInfo>(EPopUpMenu.PopClan_RankInfo, globalUI);
        // Four top bar toggles, Tab0..Tab3.
        ranks.uiTopbarButton = Tabs(4, ranks.transform);
        ranks.uiBasicInfo = Shaped<PopClan_RankInfo.UI_BasicInfo>(ranks.transform, "RankInfo/Time/Time_Info/Time_Txt:UILabel", "RankInfo/Message:UILabel");
        ranks.uiScrollView = new PopClan_RankInfo.UI_ScrollView { mainGO = ClanList(ranks.transform) };
        GlobalUI.AddBlankWidgets(ranks);
        PopClan_ChangeMark mark = Popup<PopClan_ChangeMark>(EPopUpMenu.PopClan_Change_Mark, globalUI);
        // One mark tab per mark type, counted by eClanMarkType.Count.
        mark.uiTabButton = Tabs((int)eClanMarkType.Count, mark.transform);
        // The paths share prefixes: "Sub_CreateMode" is made once by the second path and found by
        // the later ones, and paths without ":" make bare objects such as "Sub_ChangeMode".
        mark.uiBasicInfo = Shaped<PopClan_ChangeMark.UI_BasicInfo>(mark.transform, "Sub_ChangeMode", "Sub_CreateMode/Input:UIInput",
            "Sub_CreateMode/Created_Notice/ClanName_Txt:UILabel", "Sub_CreateMode/CreateClan_Bt/On", "Sub_CreateMode/CreateClan_Bt/Off",
            "Sub_CreateMode/CreateCondition/CreateCondition_1_Txt:UILabel", "Sub_CreateMode/CreateCondition/CreateCondition_1_Txt/Icon_Yes",
            "Sub_CreateMode/CreateCondition/CreateCondition_1_Txt/Icon_No", "Sub_CreateMode/CreateCondition/CreateCondition_2_Txt:UILabel",
            "Sub_CreateMode/CreateCondition/CreateCondition_2_Txt/Icon_Yes", "Sub_CreateMode/CreateCondition/CreateCondition_2_Txt/Icon_No");
        // Two mark sprites under one "UI_Preview" object.
        mark.uiPreview = Shaped<PopClan_ChangeMark.UI_Preview>(mark.transform, "Mark1:UISprite", "Mark2:UISprite");
        mark.uiScrollView = new PopClan_ChangeMark.UI_ScrollView { mainGO = ClanList(mark.transform) };
        GlobalUI.AddBlankWidgets(mark);
        PopClan_Noticeboard board = Popup<PopClan_Noticeboard>(EPopUpMenu.PopClan_Noticeboard, globalUI);
        // Three tab toggles, one for each of the tab pages made below.
        board.uiTabButton = Tabs(3, board.transform);
        board.uiBasicInfo = Shaped<PopClan_Noticeboard.UI_BasicInfo>(board.transform, "Message:UILabel");
        // Each tab page is its own component on a child of the board, with its own widget groups.
        board.tab1 = Child("Tab1Page", board.transform).AddComponent<PopClan_Noticeboard_Sub1Page>();
        board.tab1.uiPageInfo = Shaped<PopClan_Noticeboard_Sub1Page.UI_PageInfo>(board.tab1.transform, "Notice_Bt:UIButton");
        board.tab1.uiScrollView = new PopClan_Noticeboard_Sub1Page.UI_ScrollView { mainGO = ClanList(board.tab1.transform) };
        board.tab2 = Child("Tab2Page", board.transform).AddComponent<PopClan_Noticeboard_Sub2Page>();
        board.tab2.uiPageInfo = Shaped<PopClan_Noticeboard_Sub2Page.UI_PageInfo>(board.tab2.transform, "CreateDate_Txt:UILabel");
        board.tab2.uiScrollView = new PopClan_Noticeboard_Sub2Page.UI_ScrollView { mainGO = ClanList(board.tab2.transform) };
        board.tab3 = Child("Tab3Page", board.transform).AddComponent<PopClan_Noticeboard_Sub3Page>();
        // Three sort columns, each with its Active/Disabled and Up/Down marks.
        board.tab3.uiTopbarButton = SortColumns(3, board.tab3.transform);
        board.tab3.uiPageInfo = Shaped<PopClan_Noticeboard_Sub3Page.UI_PageInfo>(board.tab3.transform, "joinUserCount_Txt:UILabel");
        board.tab3.uiScrollView = new PopClan_Noticeboard_Sub3Page.UI_ScrollView { mainGO = ClanList(board.tab3.transform) };
        // Join request row template, made under the third tab page and kept inactive.
        GameObject joinRow = Child("JoinReq_Row", board.tab3.transform);
        joinRow.SetActive(false);
        // Shaped builds the row's "UI_UserInfo" group; the two "Info/Slot/..." paths share one
        // "Slot" object.
        joinRow.AddComponent<ClanBoard_JoinReqItem>().uiUserInfo = Shaped<ClanBoard_JoinReqItem.UI_UserInfo>(joinRow.transform,
            "Info/Slot/Face_Icon:UISprite", "Info/Rank_Icon:UISprite", "Info/Rank_Icon/Sub_Rank:UISprite", "Info/Nickname_Txt:UILabel",
            "Info/Slot/VIP_Level:UILabel", "Info/Contact_Icon/RequestTime_Txt:UILabel");
        // Passing true lets GetComponentInChildren search inactive objects; the whole popup is
        // still inactive here, so without it the grid's LobbyGrid would not be found.
        board.tab3.uiScrollView.mainGO.GetComponentInChildren<LobbyGrid>(true).itemPrefab = joinRow;
        // Each tab page is a separate component, so each gets its own AddBlankWidgets call besides
        // the board's.
        GlobalUI.AddBlankWidgets(board.tab1);
        GlobalUI.AddBlankWidgets(board.tab2);
        GlobalUI.AddBlankWidgets(board.tab3);
        GlobalUI.AddBlankWidgets(board);
        PopClan_MemberManagement management = Popup<PopClan_MemberManagement>(EPopUpMenu.PopClan_MemberManagement, globalUI);
        management.uiBasicInfo = Shaped<PopClan_MemberManagement.UI_BasicInfo>(management.transform, "Nickname/Txt_Nickname:UILabel",
            "ClanJoinDate/Txt_ClanJoinDate:UILabel", "Master_Bt/Txt:UILabel", "Admin1_Bt/Txt:UILabel", "Admin2_Bt/Txt:UILabel", "Admin3_Bt/Txt:UILabel");
        // One button group per entry of eButtonInfo, counted by its Count value.
        management.uiButtonInfo = new PopClan_MemberManagement.UI_ButtonInfo[(int)PopClan_MemberManagement.eButtonInfo.Count];
        for (int i = 0; i < management.uiButtonInfo.Length; i++)
            management.uiButtonInfo[i] = Shaped<PopClan_MemberManagement.UI_ButtonInfo>(management.transform, "Enable_Bt", "Disabled_Bt");
        // The message box group is built separately from the button groups, under its own
        // "UI_Messagebox" object.
        management.uiMessagebox = Shaped<PopClan_MemberManagement.UI_Messagebox>(management.transform, "Msg_Txt:UILabel");
        GlobalUI.AddBlankWidgets(management);
        PopClan_Market market = Popup<PopClan_Market>(EPopUpMenu.PopClan_Market, globalUI);
        // One label path; the walk creates Maket_Top, Maket_Info and ClanCoin, then Txt_P with a
        // UILabel.
        market.uiBasicInfo = Shaped<PopClan_Market.UI_BasicInfo>(market.transform, "Maket_Top/Maket_Info/ClanCoin/Txt_P:UILabel");
        // The market list has no row template set here.
        market.uiScrollView = new PopClan_Market.UI_ScrollView { mainGO = ClanList(market.transform) };
        GlobalUI.AddBlankWidgets(market);
        PopClan_PopupReward reward = Popup<PopClan_PopupReward>(EPopUpMenu.PopClan_PopupReward, globalUI);
        reward.uiBasicInfo = Shaped<PopClan_PopupReward.UI_BasicInfo>(reward.transform, "Pop_Up/Aid_point_Txt:UILabel");
        // Three reward items, each a separate "UI_ItemInfo" object with Receipt, Closed and a Desc
        // label.
        reward.uiItemInfo = new PopClan_PopupReward.UI_ItemInfo[3];
        for (int i = 0; i < reward.uiItemInfo.Length; i++)
            reward.uiItemInfo[i] = Shaped<PopClan_PopupReward.UI_ItemInfo>(reward.transform, "Receipt", "Closed", "Desc:UILabel");
        GlobalUI.AddBlankWidgets(reward);
    }

    // A widget group as the prefab holds it: its object with the children that its Init finds by
    // path ("a/b" an object, "a/b:UILabel" one with that widget).
    internal static T Shaped<T>(Transform parent, params string[] paths) where T : ControlHelper, new()
    {
        // The group's object is named after T, for example "UI_PageInfo".
        GameObject go = Child(typeof(T).Name, parent);
        foreach (string path in paths)
        {
            // Text before ":" is the path; text after it, if any, is the component's type name.
            string[] parts = path.Split(':');
            Transform at = go.transform;
            foreach (string step in parts[0].Split('/'))
                at = at.Find(step) ?? Child(step, at).transform;
            if (parts.Length > 1)
                at.gameObject.AddComponent(typeof(UILabel).Assembly.GetType(parts[1]));
        }
        // Only mainGO is set; the group's own lookups of these paths are left to its Init.
        return new T { mainGO = go };
    }

    // A clan list: the scroll view with its grid of rows.
    internal static GameObject ClanList(Transform parent)
    {
        // Returns the scroll view object, not the grid; callers reach the grid by Find("Grid") or
        // GetComponentInChildren.
        GameObject go = Child("ScrollView", parent);
        go.AddComponent<UIScrollView>();
        GameObject grid = Child("Grid", go.transform);
        grid.AddComponent<UIGrid>();
        // No itemPrefab is set here; the join request list sets its own afterwards.
        grid.AddComponent<LobbyGrid>();
        return go;
    }

    /// <summary>
    /// Makes Tab0..Tab(count-1) directly under parent, each with a UIToggle and no group; a count
    /// of 0 gives an empty array.
    /// </summary>
    internal static UIToggle[] Tabs(int count, Transform parent)
    {
        UIToggle[] tabs = new UIToggle[count];
        for (int i = 0; i < count; i++)
            tabs[i] = Child("Tab" + i, parent).AddComponent<UIToggle>();
        return tabs;
    }

    // Sort columns: each a toggle with its up and down marks when chosen and when not.
    internal static UIToggle[] SortColumns(int count, Transform parent)
    {
        // Starts from plain tabs and adds the marks; for a count of 3 this makes 3 toggles and 12
        // mark objects.
        UIToggle[] columns = Tabs(count, parent);
        foreach (UIToggle column in columns)
        {
            foreach (string state in new[] { "Active", "Disabled" })
            {
                // Every column gets both an "Active" and a "Disabled" child, each holding "Up" and
                // "Down".
                Transform marks = Child(state, column.transform).transform;
                Child("Up", marks);
                Child("Down", marks);
            }
        }
        return columns;
    }

    // The dispatch's character choice: a list of the character rows, each one toggle button whose
    // click (`call SkinItem(Clone)/Button#N OnClick`) shows the row's select mark, then picks it.
    private static void BuildCharacterSelect(Transform globalUI)
    {
        POP_CharacterSelect select = Popup<POP_CharacterSelect>(EPopUpMenu.POP_SelectCharacter, globalUI);
        // The lambda receives each SkinItem row and builds its widgets; the list object is named
        // "CharacterList".
        select.uiScrollView = Pages.ScrollList<SkinItem>("CharacterList", select.transform, row =>
        {
            row.uiToggle = Child("Button", row.transform).AddComponent<UIToggle>();
            // The button shares the toggle's "Button" object, so one click reaches both.
            row.uiBtn = row.uiToggle.gameObject.AddComponent<UIButton>();
            row.objSelect = Child("Select", row.transform);
            // UIToggledObjects shows the objects in activate while the toggle is on, here the
            // row's "Select" mark.
            row.uiToggle.gameObject.AddComponent<UIToggledObjects>().activate.Add(row.objSelect);
            // The row is found from the clicked button when the click happens, so the handler acts
            // on whichever row was clicked instead of the row in hand when the handler was added.
            EventDelegate.Add(row.uiBtn.onClick, () => UIButton.current.GetComponentInParent<SkinItem>().SelectSkinBtnClick());
        });
        GlobalUI.AddBlankWidgets(select);
    }

    // The weapon choice: a list of weapon rows and a tab for all weapons and each weapon type.
    private static void BuildWeaponSelect(Transform globalUI)
    {
        POP_WeaponSelect select = Popup<POP_WeaponSelect>(EPopUpMenu.POP_SelectWeapon, globalUI);
        // No lambda is given, so the weapon rows get nothing beyond what ScrollList does itself.
        select.objWeaponInvenScrollView = Pages.ScrollList<WH_WeaponItem>("WeaponList", select.transform);
        // Five tabs, Tab0..Tab4, with no toggle group set.
        select.uiWeaponInventoryToggle = new UIToggle[5];
        for (int i = 0; i < select.uiWeaponInventoryToggle.Length; i++)
            select.uiWeaponInventoryToggle[i] = Child("Tab" + i, select.transform).AddComponent<UIToggle>();
        GlobalUI.AddBlankWidgets(select);
    }

    // The single draw's result: the item drawn with its reveal and the money icons of the retry
    // price (gold, jewel, cash, points).
    private static void BuildGachaResult(Transform globalUI)
    {
        PopGachaResultOne result = Popup<PopGachaResultOne>(EPopUpMenu.POP_GachaResultOne, globalUI);
        // Four icons Money0..Money3, index i matching child "Money" + i.
        result.objMoneyIcon = new GameObject[4];
        for (int i = 0; i < result.objMoneyIcon.Length; i++)
            result.objMoneyIcon[i] = Child("Money" + i, result.transform);
        Transform item = Child("Item", result.transform).transform;
        // All of the drawn item's widgets are children of "Item".
        result.SingleData = new PopGachaResultOne.GachaItem
        {
            uiImage = Child("Image", item).AddComponent<UISprite>(), uiName = Child("Name", item).AddComponent<UILabel>(),
            uiCount = Child("Count", item).AddComponent<UILabel>(), uiLevel = Child("Level", item).AddComponent<UILabel>(),
            uiGradeTxt = Child("GradeText", item).AddComponent<UILabel>(), uiGrade = Child("Grade", item).AddComponent<UISprite>(),
            objCart = Child("Cartridge", item), objCount = Child("CountGroup", item),
        };
        // The reveal: the item fades in with its effect.
        item.gameObject.AddComponent<UIWidget>();
        // The fade starts from alpha 0; the UIWidget added just above gives the item an alpha for
        // the tween to change.
        item.gameObject.AddComponent<TweenAlpha>().from = 0f;
        GameObject fx = Child("Fx", item);
        // The effect object starts inactive.
        fx.AddComponent<ParticleSystem>();
        fx.SetActive(false);
        // FxControl is on its own "FX" child; objItem and objFx each hold one entry, the item and
        // its effect at the same index.
        result.FX = Child("FX", result.transform).AddComponent<FxControl>();
        result.FX.maxCount = 1;
        result.FX.fDelayTime = 0.5f;
        result.FX.objItem = new[] { item.gameObject };
        result.FX.objFx = new[] { fx };
        GlobalUI.AddBlankWidgets(result);
    }

    // The ten-box result: a slot for each box opened.
    private static void BuildGachaTen(Transform globalUI)
    {
        PopGacha result = Popup<PopGacha>(EPopUpMenu.POP_GachaResultTen, globalUI);
        // Ten slots Item0..Item9, each with its own Name, Image, Count and Grade; the names repeat
        // but under different parents.
        result.MultiData = new PopGacha.GachaItem[10];
        for (int i = 0; i < result.MultiData.Length; i++)
        {
            Transform item = Child("Item" + i, result.transform).transform;
            result.MultiData[i] = new PopGacha.GachaItem
            {
                uiName = Child("Name", item).AddComponent<UILabel>(), uiImage = Child("Image", item).AddComponent<UISprite>(),
                uiCount = Child("Count", item).AddComponent<UILabel>(), uiGrade = Child("Grade", item).AddComponent<UISprite>(),
            };
        }
        GlobalUI.AddBlankWidgets(result);
    }

    // The dispatch popup: its main and entry pages, the chosen-or-not states of the weapon and
    // the character, and each slot row's buttons (the last buying the slot, with its price).
    private static void BuildSendTroops(Transform globalUI)
    {
        POP_SendTroopsMain troops = Popup<POP_SendTroopsMain>(EPopUpMenu.POP_SendTroopsMain, globalUI);
        // Index 0 is the "Main" page and index 1 the "Entry" page; the two lists below are placed
        // under these pages.
        troops.page = new[] { Child("Main", troops.transform), Child("Entry", troops.transform) };
        // Index 0 is the chosen look ("On"), index 1 the not-chosen look ("Off"); the character
        // pair follows the same order.
        troops.weaponState = new[] { Child("WeaponOn", troops.transform), Child("WeaponOff", troops.transform) };
        troops.characterState = new[] { Child("CharacterOn", troops.transform), Child("CharacterOff", troops.transform) };
        // The slot list lives under page[0], so it is hidden whenever the main page is.
        troops.mainScrollview = Pages.ScrollList<SendTroopItem>("SlotList", troops.page[0].transform, row =>
        {
            // Four buttons Button0..Button3; index 3 is the buy button.
            row.btGroup = new UIButton[4];
            for (int i = 0; i < row.btGroup.Length; i++)
                row.btGroup[i] = Child("Button" + i, row.transform).AddComponent<UIButton>();
            // The buy group "UI_BuyEventButton" is made inside Button3, with one object per
            // currency and a "Price" label.
            row.btBuySlot = Shaped<UI_BuyEventButton>(row.btGroup[3].transform, "Gold", "Jewel", "Cash", "Price:UILabel");
            // Shaped sets only mainGO, so the price label it made is read back by path to fill
            // uiPrice.
            row.btBuySlot.uiPrice = row.btBuySlot.mainGO.transform.Find("Price").GetComponent<UILabel>();
        });
        // The map list sits under page[1], the entry page.
        troops.entryScrollview = Pages.ScrollList<SendTroopMapItem>("MapList", troops.page[1].transform);
        GlobalUI.AddBlankWidgets(troops);
    }

    // The mailbox: a tab for each mail type (the locker first) and a grid of mail rows.
    private static void BuildMail(Transform globalUI)
    {
        PopMail mail = Popup<PopMail>(EPopUpMenu.POP_Mail, globalUI);
        // Three tabs, index i cast to the mail type, so tab i is type (EMailType)i.
        for (int i = 0; i < 3; i++)
        {
            tMailCategoryInfo category = new tMailCategoryInfo((PopMail.EMailType)i);
            GameObject tab = Child("Tab" + i, mail.transform);
            category.bt_toggle = tab.AddComponent<UIToggle>();
            // Only the first tab starts on.
            category.bt_toggle.startsActive = i == 0;
            category.s_newmark = Child("New", tab.transform).AddComponent<UISprite>();
            category.l_count = Child("Count", tab.transform).AddComponent<UILabel>();
            // Adds to the categorys list that the popup already holds; nothing here creates that
            // list.
            mail.categorys.Add(category);
        }
        // Mail row template under the popup, not under the grid, and inactive.
        GameObject row = Child("MailItem", mail.transform);
        row.SetActive(false);
        GlobalUI.AddBlankWidgets(row.AddComponent<MailItem>());
        GameObject scroll = Child("Scroll", mail.transform);
        mail.createMail = new CreateMail { scrollview = scroll.AddComponent<UIScrollView>() };
        // The grid is a child of the scroll view object; its LobbyGrid uses the hidden row as
        // itemPrefab.
        mail.createMail.lobbygrid = Child("Grid", scroll.transform).AddComponent<LobbyGrid>();
        mail.createMail.lobbygrid.gameObject.AddComponent<UIGrid>();
        mail.createMail.lobbygrid.itemPrefab = row;
        GlobalUI.AddBlankWidgets(mail);
    }

    // The reward window: its two layouts (one reward, a list of rewards) of reward slots, and
    // its OK buttons.
    private static void BuildRewardWindow(Transform globalUI)
    {
        // Two layouts sharing index i: "Window" + i and its button "OK" + i.
        Pop_SingleGetWnd reward = Popup<Pop_SingleGetWnd>(EPopUpMenu.POP_SingleGetWnd, globalUI);
        reward.objGetWndType = new GameObject[2];
        reward.bt_ok = new UIButton[2];
        for (int i = 0; i < 2; i++)
        {
            reward.objGetWndType[i] = Child("Window" + i, reward.transform);
            // Each window is a UIGrid that lays out its own reward slots.
            reward.objGetWndType[i].AddComponent<UIGrid>();
            // Ten slots per window, so 20 reward items in total, each filled with blank widgets.
            for (int j = 0; j < 10; j++)
            {
                GlobalUI.AddBlankWidgets(Child("Slot" + j, reward.objGetWndType[i].transform).AddComponent<PopMailRewardItem>());
            }
            // The OK buttons are children of the popup, not of their windows.
            reward.bt_ok[i] = Child("OK" + i, reward.transform).AddComponent<UIButton>();
        }
        GlobalUI.AddBlankWidgets(reward);
    }

    // The daily attendance calendar and the consecutive-attendance event's: a cell a day.
    private static void BuildAttendance(Transform globalUI)
    {
        PopAttendance attendance = Popup<PopAttendance>(EPopUpMenu.POP_Attendance, globalUI);
        // Each attendance popup gets its own seven cells from DayCells.
        attendance.Items = DayCells(attendance.transform);
        GlobalUI.AddBlankWidgets(attendance);
        PopAttendanceContinue attendanceContinue = Popup<PopAttendanceContinue>(EPopUpMenu.POP_AttendanceContinue, globalUI);
        attendanceContinue.Items = DayCells(attendanceContinue.transform);
        GlobalUI.AddBlankWidgets(attendanceContinue);
    }

    private static AttendanceItem[] DayCells(Transform popup)
    {
        // Seven cells; names start at one, so items[0] is "Day1" and items[6] is "Day7".
        AttendanceItem[] items = new AttendanceItem[7];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Child("Day" + (i + 1), popup).AddComponent<AttendanceItem>();
            // Each cell gets its blank widgets as soon as it is made.
            GlobalUI.AddBlankWidgets(items[i]);
        }
        return items;
    }

    // The lobby chat: a tab and a scrolled grid of lines for each chat type (all, clan, whisper).
    private static void BuildChat(Transform globalUI)
    {
        PopChat chat = Popup<PopChat>(EPopUpMenu.POP_Chat, globalUI);
        // Three chat types sharing index i: tab "Tab" + i and scroll "Scroll" + i.
        chat.objTypeToggle = new UIToggle[3];
        chat.objGrid = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // No toggle group is set on the chat tabs.
            chat.objTypeToggle[i] = Child("Tab" + i, chat.transform).AddComponent<UIToggle>();
            GameObject scroll = Child("Scroll" + i, chat.transform);
            scroll.AddComponent<UIScrollView>();
            chat.objGrid[i] = Child("Grid", scroll.transform);
            chat.objGrid[i].AddComponent<UIGrid>();
            chat.objGrid[i].AddComponent<LobbyGrid>();
        }
        GlobalUI.AddBlankWidgets(chat);
        // Runs after AddBlankWidgets(chat); neither uiInput nor uiInputField is set by the lines
        // above it, so this line depends on both being there by this point.
        chat.uiInput.label = chat.uiInputField;
    }

    // The matchmaking wait: one cancel button.
    private static void BuildMatchMaking(Transform globalUI)
    {
        PopMatchMaking matchMaking = Popup<PopMatchMaking>(EPopUpMenu.POP_MatchMaking, globalUI);
        // An array of exactly one button, named "Cancel_Bt".
        matchMaking.uiCancel_btn = new[] { Child("Cancel_Bt", matchMaking.transform).AddComponent<UIButton>() };
        GlobalUI.AddBlankWidgets(matchMaking);
    }

    /// <summary>
    /// The lobby UI prefab holds the party page, whose widget groups find their widgets by path.
    /// </summary>
    public static void GivePrefab(string path, GameObject prefab)
    {
        // The path is not used; only a prefab named exactly "LobbyUI" is changed, and any other
        // prefab is returned untouched.
        if (prefab.name != "LobbyUI")
            return;
        // The page object is named from the enum value's name.
        GameObject go = Child(ELobbyPage.MultiPVP_Party.ToString(), prefab.transform);
        // Made inactive before the page component is added, so the component's startup waits for
        // activation.
        go.SetActive(false);
        MultiPvP_Party party = go.AddComponent<MultiPvP_Party>();
        // uiScrollView, uiChatting and uiBasicInfo are read right after AddComponent with nothing
        // set on them here, so their mainGO objects must already exist when it returns.
        party.uiScrollView.mainGO.AddComponent<UIScrollView>();
        GameObject grid = Child("Grid", party.uiScrollView.mainGO.transform);
        grid.AddComponent<UIGrid>();
        grid.AddComponent<LobbyGrid>();
        // The chat area's text list gets a "Label" child for its text.
        GameObject chatArea = Child("Chat Area", party.uiChatting.mainGO.transform);
        chatArea.AddComponent<UITextList>();
        Child("Label", chatArea.transform).AddComponent<UILabel>();
        Child("Chat Input", party.uiChatting.mainGO.transform).AddComponent<UIInput>();
        Transform bottom = Child("Bottom", party.uiBasicInfo.mainGO.transform).transform;
        Transform start = Child("GameStart_Bt", bottom).transform;
        Transform ready = Child("GameReady_Bt", bottom).transform;
        // "On" and "Off" are made under both the start and the ready buttons, four objects in all.
        foreach (string state in new[] { "On", "Off" })
        {
            Child(state, start);
            Child(state, ready);
        }
        // Only the ready button gets the extra "Ready" object.
        Child("Ready", ready);
        Child("SkillSetting_Bt", bottom).AddComponent<UIButton>();
        Child("Inven_Bt", bottom).AddComponent<UIButton>();
        // The main page's mini chat with its two lines and the item broadcast banner.
        GameObject mini = Child("MiniChatting", prefab.transform);
        // Kept inactive while its fields are filled, then turned on again at the end.
        mini.SetActive(false);
        MiniChatting chatting = mini.AddComponent<MiniChatting>();
        // Two chat lines, Line0 and Line1, each with its Type, Id and Text labels.
        chatting.uiChat = new MiniChatting.SimpleChatUI[2];
        for (int i = 0; i < chatting.uiChat.Length; i++)
        {
            Transform line = Child("Line" + i, mini.transform).transform;
            chatting.uiChat[i] = new MiniChatting.SimpleChatUI
            {
                uiType = Child("Type", line).AddComponent<UILabel>(), uiId = Child("Id", line).AddComponent<UILabel>(), uiText = Child("Text", line).AddComponent<UILabel>(),
            };
        }
        // The two lines are already built when the blank widgets are added.
        GlobalUI.AddBlankWidgets(chatting);
        // Activating only now means MiniChatting starts with uiChat and its blank widgets already
        // in place.
        mini.SetActive(true);
    }

    private static T Popup<T>(EPopUpMenu menu, Transform globalUI) where T : PopUpPage
    {
        // The object is named after the enum value, for example "POP_Money".
        GameObject go = Child(menu.ToString(), globalUI);
        // Made inactive before the components are added, so the popup's component does not start
        // up until the popup is opened.
        go.SetActive(false);
        // PopUpEnum on the same object records which menu this popup is.
        go.AddComponent<PopUpEnum>().pop = menu;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Always makes a new object and never reuses an existing child, so repeated names under one
    /// parent give separate objects.
    /// </summary>
    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps the new object's default local position, rotation and scale,
        // so it sits at its parent's origin, and it becomes the parent's last child.
        go.transform.SetParent(parent, false);
        return go;
    }
}
