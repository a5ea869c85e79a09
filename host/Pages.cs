// The host's part of the lobby prefab's pages: the widgets whose number the prefab decides (tabs,
// categories, grids), which a blank page cannot guess.
using System.Linq;
using Assets.Scripts.Clan;
using UnityEngine;

public static class Pages
{
    /// <summary>
    /// Adds the pages to the lobby prefab, hidden until LobbyUI enters them.
    /// </summary>
    public static void Build(Transform lobbyUI)
    {
        // The lobby camera, which places the 3-D models shown on the pages.
        GameObject camera = Child("LobbyCam", lobbyUI);
        camera.AddComponent<Camera>();
        lobbyUI.GetComponent<LobbyUI>().LobbyCam = camera;
        BuildCharacterInven(lobbyUI);
        BuildMarket(lobbyUI);
        BuildWeaponInven(lobbyUI);
        BuildMultiMode(lobbyUI);
        BuildWarehouse(lobbyUI);
        BuildClan(lobbyUI);
        BuildFriend(lobbyUI);
    }

    // The friend page's list, whose row is a name label.
    private static void BuildFriend(Transform lobbyUI)
    {
        GameObject go = Child(ELobbyPage.MainFriend.ToString(), lobbyUI);
        go.SetActive(false);
        Main_Friend page = go.AddComponent<Main_Friend>();
        GameObject row = Child("Friend_Row", go.transform);
        row.SetActive(false);
        Child("Name_Txt", row.transform).AddComponent<UILabel>();
        page.friendGrid = Child("Grid", go.transform).AddComponent<LobbyGrid>();
        page.friendGrid.itemPrefab = row;
        GlobalUI.AddBlankWidgets(page);
    }

    // The clan page's clan list: its search and count widgets, the sort columns and the list.
    private static void BuildClan(Transform lobbyUI)
    {
        GameObject go = Child(ELobbyPage.MainClan.ToString(), lobbyUI);
        go.SetActive(false);
        MainClan_ListPage list = go.AddComponent<MainClan>().clanListPage;
        list.uiTopbarButton = Popups.SortColumns((int)MainClan_ListPage.eSortBy.Count, list.transform);
        list.uiPageInfo = Popups.Shaped<MainClan_ListPage.UI_PageInfo>(list.transform, "SubPage_01/Search/Search_Txt/Input_p:UIInput",
            "SubPage_01/Search/Search_Txt/Search_Bt/Search_Bt_On", "SubPage_01/Search/Search_Txt/Search_Bt/Search_Bt_Off",
            "SubPage_01/Refresh_Bt/Refresh_Bt_On", "SubPage_01/Refresh_Bt/Refresh_Bt_Off", "SubPage_02/Count/Curr_Count_Txt:UILabel",
            "SubPage_02/Count/Max_Count_Txt:UILabel", "Message:UILabel");
        list.uiScrollView = new MainClan_ListPage.UI_ScrollView { mainGO = Popups.ClanList(list.transform) };
    }

    // The warehouse: a tab for each kind of thing kept, the weapon list with its tabs (owned, all),
    // the item list and the skin grid in its scroll view.
    private static void BuildWarehouse(Transform lobbyUI)
    {
        GameObject go = Child(ELobbyPage.Warehouse.ToString(), lobbyUI);
        go.SetActive(false);
        MainWarehouse page = go.AddComponent<MainWarehouse>();
        page.uiWarehouseToggle = new UIToggle[(int)MainWarehouse.EUIWarehouseType.Mercenary + 1];
        for (int i = 0; i < page.uiWarehouseToggle.Length; i++)
        {
            page.uiWarehouseToggle[i] = Child("Tab" + i, go.transform).AddComponent<UIToggle>();
        }
        page.uiWeaponToggle = new[] { Child("WeaponTab0", go.transform).AddComponent<UIToggle>(), Child("WeaponTab1", go.transform).AddComponent<UIToggle>() };
        page.weaponScrollView = ScrollList<WH_WeaponItem>("WeaponList", go.transform);
        page.weaponGrid = page.weaponScrollView.objgrid;
        page.itemsScrollView = ScrollList<WH_Item>("ItemList", go.transform);
        page.itemsGrid = page.itemsScrollView.objgrid;
        GameObject skins = Child("SkinList", go.transform);
        skins.AddComponent<UIScrollView>();
        page.objSkinGrid = Child("Grid", skins.transform);
        page.objSkinGrid.AddComponent<UIGrid>();
        // The warehouse only shows the skins: its skin row has no pick toggle.
        GameObject row = Child("SkinItem", skins.transform);
        row.SetActive(false);
        SkinItem skin = row.AddComponent<SkinItem>();
        GlobalUI.AddBlankWidgets(skin);
        skin.uiToggle.gameObject.SetActive(false);
        page.objSkinGrid.AddComponent<LobbyGrid>().itemPrefab = row;
        GlobalUI.AddBlankWidgets(page);
        // The page's one order drop-down is its weapon-type list.
        page.orderInfo = new[] { new stOrderInfo { uiPopupList = page.uiWeaponTypePopup } };
    }

    // The market: its eight tabs (each with a lock and a new mark, and a list of shop rows), the
    // six weapon sub-tabs, the gold and jewel draws' new marks and the three pairs of supplies.
    private static void BuildMarket(Transform lobbyUI)
    {
        GameObject go = Child(ELobbyPage.Market.ToString(), lobbyUI);
        go.SetActive(false);
        MainMarket page = go.AddComponent<MainMarket>();
        page.uiMarketToggle = new UIToggle[8];
        page.objMarketLock = new GameObject[8];
        page.objMarketTabNew = new GameObject[8];
        page.uiScrollView = new HM_ScrollView[8];
        page.objMarketGrid = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            GameObject tab = Child("Tab" + i, go.transform);
            page.uiMarketToggle[i] = tab.AddComponent<UIToggle>();
            // As the prefab's toggles, each calls the page with itself and its number; the page is found
            // through the toggle, since the lobby prefab is copied.
            int index = i;
            EventDelegate.Add(page.uiMarketToggle[i].onChange, () => UIToggle.current.GetComponentInParent<MainMarket>().TabBtnClick(UIToggle.current, index));
            tab.AddComponent<UIToggledObjects>();
            page.objMarketLock[i] = Child("Lock", tab.transform);
            page.objMarketTabNew[i] = Child("New", tab.transform);
            page.uiScrollView[i] = ScrollList<ShopItem>("List" + i, go.transform);
            page.uiScrollView[i].objgrid.gameObject.AddComponent<UIGrid>();
            page.objMarketGrid[i] = page.uiScrollView[i].objgrid.gameObject;
        }
        page.uiWeaponToggle = new UIToggle[6];
        for (int i = 0; i < page.uiWeaponToggle.Length; i++)
        {
            page.uiWeaponToggle[i] = Child("WeaponTab" + i, go.transform).AddComponent<UIToggle>();
            int index = i;
            EventDelegate.Add(page.uiWeaponToggle[i].onChange, () => UIToggle.current.GetComponentInParent<MainMarket>().ClickSubTab(UIToggle.current, index));
            page.uiWeaponToggle[i].gameObject.AddComponent<UIToggledObjects>();
        }
        page.objWeaponGrid = new[] { page.objMarketGrid[1] };
        page.objGachaNew = new[] { Child("GoldNew", go.transform), Child("JewelNew", go.transform) };
        page.uiSupplies = new BuyEventController[6];
        for (int i = 0; i < page.uiSupplies.Length; i++)
        {
            page.uiSupplies[i] = Child("Supply" + i, go.transform).AddComponent<BuyEventController>();
        }
        GlobalUI.AddBlankWidgets(page);
    }

    // The weapon page: its list and upgrade categories, the weapon list with a tab for all weapons
    // and each weapon type, and the two upgrade tabs with the level-up tab and its effects.
    private static void BuildWeaponInven(Transform lobbyUI)
    {
        GameObject go = Child(ELobbyPage.MainWeaponInven.ToString(), lobbyUI);
        go.SetActive(false);
        MainWeaponInven page = go.AddComponent<MainWeaponInven>();
        page.objWeaponCategory = new[] { Child("Category0", go.transform), Child("Category1", go.transform) };
        page.objWeaponInvenScrollView = ScrollList<WeaponItem>("WeaponList", go.transform);
        page.objWeaponInvenGrid = page.objWeaponInvenScrollView.objgrid;
        page.objWeaponInventoryGrid = new[] { page.objWeaponInvenGrid.gameObject };
        page.uiWeaponInventoryToggle = new UIToggle[5];
        for (int i = 0; i < page.uiWeaponInventoryToggle.Length; i++)
        {
            page.uiWeaponInventoryToggle[i] = Child("Tab" + i, go.transform).AddComponent<UIToggle>();
            page.uiWeaponInventoryToggle[i].startsActive = i == 0;
        }
        page.uiWeaponUpgradeToggle = new[] { Child("UpgradeTab0", go.transform).AddComponent<UIToggle>(), Child("UpgradeTab1", go.transform).AddComponent<UIToggle>() };
        page.WeaponLevelUp.objLevelUpFx.AddComponent<ParticleSystem>();
        page.WeaponLevelUp.objFinishFx.AddComponent<ParticleSystem>();
        WeaponLevelUpTab weaponLevelUp = page.WeaponLevelUp;
        weaponLevelUp.Option = Panels<WeaponLevelUpTab.WeaponOption>("Option", 2, weaponLevelUp.transform);
        weaponLevelUp.InventorySlotData = Panels<WeaponLevelUpTab.ItemSlotData>("InvenSlot", 5, weaponLevelUp.transform);
        weaponLevelUp.LevelUpSlotData = Panels<WeaponLevelUpTab.ItemSlotData>("LevelUpSlot", 5, weaponLevelUp.transform);
        foreach (WeaponLevelUpTab.ItemSlotData slot in weaponLevelUp.InventorySlotData.Concat(weaponLevelUp.LevelUpSlotData))
            slot.uiBtn.gameObject.AddComponent<BtnPressState>();
        GlobalUI.AddBlankWidgets(page);
    }

    // The PvP mode page: a card a mode, in the order of the modes from training on, each a button
    // with its on and off states.
    private static void BuildMultiMode(Transform lobbyUI)
    {
        GameObject go = Child(ELobbyPage.MultiMode.ToString(), lobbyUI);
        go.SetActive(false);
        MultiMode page = go.AddComponent<MultiMode>();
        page.uiMultiModeInfo = new MultiMode.UI_MultiModeInfo[(int)jalvoLiaMode.Count - 1];
        for (int i = 0; i < page.uiMultiModeInfo.Length; i++)
        {
            GameObject card = Child(((jalvoLiaMode)(i + 1)).ToString(), go.transform);
            card.AddComponent<UIButton>();
            Transform bg = Child("Bg", card.transform).transform;
            GameObject on = Child("On", bg);
            GameObject off = Child("Off", bg);
            Child("UnablePlay", off.transform);
            Child("Time_Txt", Child("SeasonReset", off.transform).transform).AddComponent<UILabel>();
            Child("Tag_Event", on.transform);
            Child("Time_Txt", on.transform).AddComponent<UILabel>();
            Transform score = Child("Score", on.transform).transform;
            Child("Tier_Icon", score).AddComponent<UISprite>();
            Child("Score_Txt", score).AddComponent<UILabel>();
            page.uiMultiModeInfo[i] = new MultiMode.UI_MultiModeInfo { mainGO = card };
        }
        GlobalUI.AddBlankWidgets(page);
    }

    // The character page: its four categories (skins, skin upgrade, mercenaries, mercenary
    // upgrade), the skin list, the mercenary grid and tabs, and the mercenary level-up tab with its
    // effects.
    private static void BuildCharacterInven(Transform lobbyUI)
    {
        GameObject go = Child("MainCharacterInven", lobbyUI);
        go.SetActive(false);
        MainCharacterInven page = go.AddComponent<MainCharacterInven>();
        page.objCharacterCategory = new GameObject[4];
        for (int i = 0; i < page.objCharacterCategory.Length; i++)
        {
            page.objCharacterCategory[i] = Child("Category" + i, go.transform);
        }
        page.objSkinInventoryGrid = new[] { Child("SkinGrid", go.transform) };
        page.objMercenaryInventoryGrid = new[] { Popups.ClanList(go.transform).transform.Find("Grid").gameObject };
        page.uiMercenaryUpgradeToggle = new[] { Child("Tab0", go.transform).AddComponent<UIToggle>(), Child("Tab1", go.transform).AddComponent<UIToggle>() };
        page.skinScrollview = ScrollList<SkinItem>("SkinList", go.transform);
        page.MercenaryLevelUp.objLevelUpFx.AddComponent<ParticleSystem>();
        page.MercenaryLevelUp.objFinishFx.AddComponent<ParticleSystem>();
        CharacterLevelUpTab characterLevelUp = page.MercenaryLevelUp;
        characterLevelUp.Option = Panels<CharacterLevelUpTab.CharacterOption>("Option", 2, characterLevelUp.transform);
        characterLevelUp.InventorySlotData = Panels<CharacterLevelUpTab.ItemSlotData>("InvenSlot", 5, characterLevelUp.transform);
        characterLevelUp.LevelUpSlotData = Panels<CharacterLevelUpTab.ItemSlotData>("LevelUpSlot", 5, characterLevelUp.transform);
        foreach (CharacterLevelUpTab.ItemSlotData slot in characterLevelUp.InventorySlotData.Concat(characterLevelUp.LevelUpSlotData))
            slot.uiBtn.gameObject.AddComponent<BtnPressState>();
        GlobalUI.AddBlankWidgets(page);
    }

    // The level-up tabs' rows of widget groups: the current and the previewed stats, the five
    // material slots of the inventory and the five of those put in, each slot a button that takes
    // or gives back one.
    private static T[] Panels<T>(string name, int count, Transform parent) where T : new()
    {
        T[] panels = new T[count];
        for (int i = 0; i < count; i++)
            panels[i] = Popups.Panel<T>(name + i, parent);
        return panels;
    }

    /// <summary>
    /// A pooled list as the prefabs hold it: a clipped panel with the scroll view and its grid of
    /// one row a line, whose rows are copies of a row of type T (shaped by shape, if given).
    /// </summary>
    internal static HM_ScrollView ScrollList<T>(string name, Transform parent, System.Action<T> shape = null) where T : MonoBehaviour
    {
        GameObject go = Child(name, parent);
        go.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 400f, 400f);
        HM_ScrollView scroll = go.AddComponent<HM_ScrollView>();
        scroll.movement = UIScrollView.Movement.Vertical;
        GameObject grid = Child("Grid", go.transform);
        scroll.objgrid = grid.AddComponent<HM_ScrollGrid>();
        scroll.objgrid.cellWidth = 400f;
        scroll.objgrid.cellHeight = 100f;
        scroll.objgrid.maxPerLine = 1;
        GameObject row = Child(typeof(T).Name, go.transform);
        row.SetActive(false);
        T script = row.AddComponent<T>();
        if (shape != null)
            shape(script);
        GlobalUI.AddBlankWidgets(script);
        LobbyGrid rows = grid.AddComponent<LobbyGrid>();
        // On the lobby prefab the blank row given to the empty field would be a child of the grid, taken for a row.
        Object.DestroyImmediate(rows.itemPrefab);
        rows.itemPrefab = row;
        GlobalUI.AddBlankWidgets(scroll);
        return scroll;
    }

    internal static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }
}
