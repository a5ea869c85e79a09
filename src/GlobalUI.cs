using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Opens and closes the popups over every scene. Each popup is a child object tagged with PopUpEnum;
/// one not tagged is taken on first open from the child named after its menu, which is made,
/// carrying its popup script, where there is none.
/// Open popups form a stack: the last opened is the current one and PopUpClose() closes it.
/// </summary>
public class GlobalUI : MonoBehaviour
{
    public static GlobalUI instance;

    public static WebViewPopupStack uiwebview;

    // Popup scripts whose class name does not follow from the menu value.
    private static readonly Dictionary<EPopUpMenu, string> _scriptNames = new Dictionary<EPopUpMenu, string>
    {
        { EPopUpMenu.POP_AlphaStop, "PopStop" },
        { EPopUpMenu.PopClan_AlphaStop, "PopStop" },
        { EPopUpMenu.POP_SelectCharacter, "POP_CharacterSelect" },
        { EPopUpMenu.POP_SelectWeapon, "POP_WeaponSelect" },
        { EPopUpMenu.POP_WeaponSelect, "PopWeaponSelect" },
        { EPopUpMenu.POP_WeaponDetailView, "PopWeaponChange" },
        { EPopUpMenu.POP_WeaponBatchDisassemble, "PopWeaponBatchProcess" },
        { EPopUpMenu.PopClan_Change_Mark, "Assets.Scripts.Clan.PopClan_ChangeMark" },
        { EPopUpMenu.POP_review, "PopReview" },
        { EPopUpMenu.POP_GachaResultTen, "PopGacha" },
    };

    private readonly Dictionary<EPopUpMenu, PopUpPage> _popups = new Dictionary<EPopUpMenu, PopUpPage>();
    private readonly List<PopUpPage> _openPopups = new List<PopUpPage>();
    private readonly List<EPopUpMenu> _madePopups = new List<EPopUpMenu>();
    private readonly List<PopUpPage> _closing = new List<PopUpPage>();

    public PopUpPage currentPopUpPage
    {
        get
        {
            _openPopups.RemoveAll(page => page == null || !page.IsShow());
            return _openPopups.Count > 0 ? _openPopups[_openPopups.Count - 1] : null;
        }
    }

    void Awake()
    {
        instance = this;
        uiwebview = GetComponentInChildren<WebViewPopupStack>(true);
        foreach (PopUpEnum tag in GetComponentsInChildren<PopUpEnum>(true))
        {
            PopUpPage page = tag.GetComponent<PopUpPage>();
            if (page != null && tag.pop != EPopUpMenu.None)
            {
                _popups[tag.pop] = page;
            }
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void PopUpClick(EPopUpMenu menu)
    {
        PopUpPage page = Show(menu);
        if (page != null)
        {
            page.EnterPopUp();
        }
    }

    public void PopUpClick(EPopUpMenu menu, string msg, GameObject callbackObj = null, string callbackFunc = null)
    {
        PopUpPage page = Show(menu);
        if (page != null)
        {
            SetCallback(page, callbackObj, callbackFunc);
            page.EnterPopUp(msg);
        }
    }

    public void PopUpClick(EPopUpMenu menu, int type)
    {
        PopUpPage page = Show(menu);
        if (page != null)
        {
            page.EnterPopUp(type);
        }
    }

    /// <summary>
    /// A null callback opens the popup as the plain form does.
    /// </summary>
    public void PopUpClick(EPopUpMenu menu, PopUpPage.ProcessAction func)
    {
        PopUpPage page = Show(menu);
        if (page != null && func == null)
        {
            page.EnterPopUp();
        }
        else if (page != null)
        {
            page.EnterPopUp(func);
        }
    }

    public void PopUpClick(EPopUpMenu menu, PopUpPage.ProcessAction func, int msgType, GameObject callbackObj = null, string callbackFunc = null)
    {
        PopUpPage page = Show(menu);
        if (page != null)
        {
            page.EnterPopUp(func, msgType);
            SetCallback(page, callbackObj, callbackFunc);
        }
    }

    public void PopUpClick(EPopUpMenu menu, PopUpPage.ProcessAction func, string msg)
    {
        PopUpPage page = Show(menu);
        if (page != null)
        {
            page.EnterPopUp(func, msg);
        }
    }

    /// <summary>
    /// Opens a popup with data of its own (a RewardStepInfo for the reward step popup). Typed as
    /// object so that a null second argument still picks the ProcessAction form.
    /// </summary>
    public void PopUpClick(EPopUpMenu menu, object data)
    {
        PopUpPage page = Show(menu);
        if (page != null)
        {
            page.EnterPopUp(data);
        }
    }

    /// <summary>
    /// Closes the given popup, or the current one for None/POP_None.
    /// </summary>
    public void PopUpClose(EPopUpMenu menu = EPopUpMenu.POP_None)
    {
        PopUpPage page;
        if (menu == EPopUpMenu.None || menu == EPopUpMenu.POP_None)
        {
            page = currentPopUpPage;
        }
        else
        {
            _popups.TryGetValue(menu, out page);
        }
        if (page != null && page.IsShow())
        {
            Close(page);
        }
    }

    /// <summary>
    /// Closes every open popup; one that stays open on ClosePopUp (going back a step inside
    /// itself) is hidden all the same.
    /// </summary>
    public void AllClosePopup()
    {
        for (PopUpPage page = currentPopUpPage; page != null; page = currentPopUpPage)
        {
            Close(page);
            Hide(page);
        }
    }

    /// <summary>
    /// Hides every popup at once without running their ClosePopUp, as when the match starts loading.
    /// </summary>
    public void CompulsionDeActivePopup()
    {
        foreach (PopUpPage page in _popups.Values)
        {
            if (page != null)
            {
                page.bPopUpOpen = false;
                page.gameObject.SetActive(false);
            }
        }
        _openPopups.Clear();
    }

    /// <summary>
    /// Drops the popups made for the scene being left; they are made again when next opened.
    /// </summary>
    public void ClearSceneCategoryObjects()
    {
        AllClosePopup();
        foreach (EPopUpMenu menu in _madePopups)
        {
            if (_popups[menu] != null)
            {
                Destroy(_popups[menu].gameObject);
            }
            _popups.Remove(menu);
        }
        _madePopups.Clear();
    }

    /// <summary>
    /// Runs the popup's ClosePopUp. Many popups close themselves by asking GlobalUI to close their
    /// menu from inside ClosePopUp; that inner request only hides them.
    /// </summary>
    private void Close(PopUpPage page)
    {
        if (_closing.Contains(page))
        {
            Hide(page);
            return;
        }
        _closing.Add(page);
        page.ClosePopUp();
        _closing.Remove(page);
    }

    private void Hide(PopUpPage page)
    {
        _openPopups.Remove(page);
        page.bPopUpOpen = false;
        page.gameObject.SetActive(false);
    }

    public PopUpPage FindPopup(EPopUpMenu menu)
    {
        PopUpPage page;
        _popups.TryGetValue(menu, out page);
        return page;
    }

    public bool IsShow(EPopUpMenu menu)
    {
        PopUpPage page = FindPopup(menu);
        return page != null && page.IsShow();
    }

    private PopUpPage Show(EPopUpMenu menu)
    {
        PopUpPage page = FindPopup(menu) ?? MakePopup(menu);
        if (page == null)
        {
            return null;
        }
        _openPopups.Remove(page);
        _openPopups.Add(page);
        page.bPopUpOpen = true;
        page.gameObject.SetActive(true);
        return page;
    }

    private PopUpPage MakePopup(EPopUpMenu menu)
    {
        Type script = FindScript(menu);
        if (script == null)
        {
            return null;
        }
        Transform held = transform.Find(menu.ToString());
        GameObject go = held != null ? held.gameObject : new GameObject(menu.ToString());
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        go.AddComponent<PopUpEnum>().pop = menu;
        PopUpPage page = (PopUpPage)(go.GetComponent(script) ?? go.AddComponent(script));
        AddBlankWidgets(page);
        _popups[menu] = page;
        _madePopups.Add(menu);
        return page;
    }

    private static Type FindScript(EPopUpMenu menu)
    {
        string name = menu.ToString();
        string rest = name.StartsWith("POP_") ? name.Substring(4) : name;
        string mapped;
        _scriptNames.TryGetValue(menu, out mapped);
        Assembly assembly = typeof(GlobalUI).Assembly;
        foreach (string candidate in new[] { mapped, name, "Pop" + rest.Replace("_", ""), "Pop_" + rest, "Assets.Scripts.Clan." + name })
        {
            Type type = candidate == null ? null : assembly.GetType(candidate);
            if (type != null && typeof(PopUpPage).IsAssignableFrom(type))
            {
                return type;
            }
        }
        return null;
    }

    private static void SetCallback(PopUpPage page, GameObject callbackObj, string callbackFunc)
    {
        if (callbackObj != null && !string.IsNullOrEmpty(callbackFunc))
        {
            page.ActionFunc = () => callbackObj.SendMessage(callbackFunc);
        }
    }

    /// <summary>
    /// Gives a script made without a prefab what the prefab would hold: each widget or object field
    /// that is still empty gets a blank child of its type (a game sub-widget with its own fields
    /// filled the same way), and each serializable helper class (ControlHelper) gets an instance
    /// whose fields are filled the same way. As Unity's serializer does, an empty array or list
    /// stands for a missing one and other serializable classes of the game get an instance.
    /// </summary>
    public static void AddBlankWidgets(MonoBehaviour script)
    {
        FillFields(script, script.transform, 0);
    }

    private static void FillFields(object target, Transform parent, int depth)
    {
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((!field.IsPublic && field.GetCustomAttribute<SerializeFieldAttribute>() == null) || field.GetCustomAttribute<HideInInspectorAttribute>() != null
                    || field.GetValue(target) != null)
                {
                    continue;
                }
                Type fieldType = field.FieldType;
                if (fieldType == typeof(GameObject))
                {
                    field.SetValue(target, MakeChild(field.Name, parent));
                }
                else if (fieldType == typeof(Transform))
                {
                    field.SetValue(target, MakeChild(field.Name, parent).transform);
                }
                else if (IsWidget(fieldType))
                {
                    Component widget = MakeChild(field.Name, parent).AddComponent(fieldType);
                    field.SetValue(target, widget);
                    if (depth < 2 && fieldType.Assembly == typeof(GlobalUI).Assembly)
                    {
                        FillFields(widget, widget.transform, depth + 1);
                    }
                }
                else if (depth < 2 && typeof(ControlHelper).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && fieldType.GetConstructor(Type.EmptyTypes) != null)
                {
                    object helper = Activator.CreateInstance(fieldType);
                    GameObject helperGO = MakeChild(field.Name, parent);
                    ((ControlHelper)helper).mainGO = helperGO;
                    FillFields(helper, helperGO.transform, depth + 1);
                    field.SetValue(target, helper);
                }
                else if (fieldType.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                }
                else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(target, Activator.CreateInstance(fieldType));
                }
                else if (depth < 2 && fieldType.IsClass && fieldType.Assembly == typeof(GlobalUI).Assembly && fieldType.IsSerializable
                    && !typeof(Delegate).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && fieldType.GetConstructor(Type.EmptyTypes) != null)
                {
                    object data = Activator.CreateInstance(fieldType);
                    FillFields(data, parent, depth + 1);
                    field.SetValue(target, data);
                }
            }
        }
    }

    // NGUI widgets, stand-in components and the game's own sub-widgets (rows, tabs, lists), but
    // not pages, popups or presenters, which the scene holds once.
    private static bool IsWidget(Type type)
    {
        return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(PopUpPage).IsAssignableFrom(type)
            && !typeof(LobbyPage).IsAssignableFrom(type) && !typeof(Assets.Scripts.Cores.Presenter).IsAssignableFrom(type);
    }

    private static GameObject MakeChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }
}
