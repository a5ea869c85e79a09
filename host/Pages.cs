// The host's part of the lobby prefab's pages: the widgets whose number the prefab decides (tabs,
// categories, grids), which a blank page cannot guess.
using UnityEngine;

public static class Pages
{
    /// <summary>
    /// Adds the pages to the lobby prefab, hidden until LobbyUI enters them.
    /// </summary>
    public static void Build(Transform lobbyUI)
    {
        BuildCharacterInven(lobbyUI);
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
        GameObject mercenaries = Child("MercenaryGrid", go.transform);
        mercenaries.AddComponent<UIGrid>();
        mercenaries.AddComponent<LobbyGrid>();
        page.objMercenaryInventoryGrid = new[] { mercenaries };
        page.uiMercenaryUpgradeToggle = new[] { Child("Tab0", go.transform).AddComponent<UIToggle>(), Child("Tab1", go.transform).AddComponent<UIToggle>() };
        page.skinScrollview = ScrollList<SkinItem>("SkinList", go.transform);
        page.MercenaryLevelUp = Child("MercenaryLevelUp", go.transform).AddComponent<CharacterLevelUpTab>();
        page.MercenaryLevelUp.objLevelUpFx = Child("LevelUpFx", page.MercenaryLevelUp.transform);
        page.MercenaryLevelUp.objLevelUpFx.AddComponent<ParticleSystem>();
        page.MercenaryLevelUp.objFinishFx = Child("FinishFx", page.MercenaryLevelUp.transform);
        page.MercenaryLevelUp.objFinishFx.AddComponent<ParticleSystem>();
        GlobalUI.AddBlankWidgets(page.MercenaryLevelUp);
        GlobalUI.AddBlankWidgets(page);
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
        grid.AddComponent<LobbyGrid>().itemPrefab = row;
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
