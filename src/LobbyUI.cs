using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The lobby's UI root and page router. Each ELobbyPage is a child page object named after it,
/// taken on first visit; a lobby without that child makes it, carrying its page script (a plain
/// LobbyPage where the page has no script of its own). Queued page changes take effect on the next
/// frame, so a button handler finishes on the page it started on.
/// </summary>
public partial class LobbyUI : MonoBehaviour
{
    public static LobbyUI instance;

    public static UIRoot UiRoot;

    // Page scripts whose class name differs from the page value.
    private static readonly Dictionary<ELobbyPage, string> _scriptNames = new Dictionary<ELobbyPage, string>
    {
        { ELobbyPage.Market, "MainMarket" },
        { ELobbyPage.Warehouse, "MainWarehouse" },
        { ELobbyPage.Inventory, "MainInven" },
        { ELobbyPage.MainClan, "Assets.Scripts.Clan.MainClan" },
        { ELobbyPage.MainFriend, "Main_Friend" },
        { ELobbyPage.MultiPVP, "MultiPvP" },
        { ELobbyPage.MultiPVP_Party, "MultiPvP_Party" },
    };

    // What the lobby shows in the 3-D view and the detail popups: iPlaceView is the base (0),
    // warehouse (1) or shop (2), iPlaceType the plain (0) or collection (1) view.
    public int iPlaceView;
    public int iPlaceType;
    public long iViewWeaponIsn;
    public long iViewCharacterIsn;
    public string strViewWeaponCode;
    public string strViewCharacterCode;
    public string strWeaponSelectItemCode;
    public string strNewItemcCode;
    public int iNewWeaponGunStar;

    public bool isInitLobby;
    public bool isFriendPage;
    public bool bIsFxInterrupt;
    public bool bIsJustResult;
    public bool bManualPackageCheck;
    public bool bManualAtteandanceCheck;
    public bool bAfterExcuteSettingLobbyPageAfterIngameActLevelUpPopUp;
    public bool bAfterExcuteSettingLobbyPageAfterIngameActLevelUpPopUpUseValue;

    // Newly opened modes waiting for PopModeOpen to announce them.
    public Queue<EModeOpenType> ModeOpenQueue = new Queue<EModeOpenType>();

    private readonly Dictionary<ELobbyPage, LobbyPage> _pages = new Dictionary<ELobbyPage, LobbyPage>();
    private ELobbyPage _currentPage = ELobbyPage.None;
    private ELobbyPage _prevPage = ELobbyPage.None;
    private bool _hasQueuedPage;
    private ELobbyPage _queuedPage;
    private ELobbyPage _queuedPrevPage;
    private int _queuedGateWay;
    private bool _lockPrev;

    void Awake()
    {
        instance = this;
        // A lobby made without its prefab gets blank top bar widgets.
        GlobalUI.AddBlankWidgets(this);
        UiRoot = GetComponentInChildren<UIRoot>(true);
        foreach (LobbyPage page in GetComponentsInChildren<LobbyPage>(true))
        {
            foreach (ELobbyPage value in Enum.GetValues(typeof(ELobbyPage)))
            {
                if (value != ELobbyPage.None && !_pages.ContainsKey(value) && FindScript(value) == page.GetType())
                {
                    _pages[value] = page;
                    break;
                }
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

    void Update()
    {
        UpdateChatHeartbeat();
        // The character on the main page turns with a finger dragged across it.
        if (_currentPage == ELobbyPage.MainLobby && GetLobbyCharacter != null && GetLobbyCharacter.gameObject.activeInHierarchy)
        {
            GetLobbyCharacter.Update_Rotation_LobbyCharacter();
        }
        if (_hasQueuedPage)
        {
            _hasQueuedPage = false;
            ChangeTargetPage(_queuedPage, _queuedGateWay, true);
            if (_lockPrev)
            {
                _prevPage = _queuedPrevPage;
            }
        }
    }

    public ELobbyPage GetCurrentPage()
    {
        return _currentPage;
    }

    /// <summary>
    /// Leaves the current page and enters the target at once; the page left becomes the previous page.
    /// A page queued for gateway 0 is entered by its own default entry.
    /// </summary>
    public void ChangeTargetPage(ELobbyPage page, int gateWay, bool queued = false)
    {
        LobbyPage target = GetPage(page);
        LobbyPage current = _currentPage != ELobbyPage.None ? GetPage(_currentPage) : null;
        if (current != null && current != target)
        {
            current.ChangeTargetPage();
        }
        if (_currentPage != page)
        {
            _prevPage = _currentPage;
        }
        _currentPage = page;
        OnPageChanged(page);
        if (target != null && queued && gateWay == 0)
        {
            target.EnterPage();
        }
        else if (target != null)
        {
            target.EnterPage(gateWay);
        }
    }

    public void ChangeQueuePage(ELobbyPage page, int gateWay)
    {
        _hasQueuedPage = true;
        _queuedPage = page;
        _queuedGateWay = gateWay;
        _lockPrev = false;
    }

    /// <summary>
    /// Queues a page change whose back target is prevPage instead of the page being left.
    /// </summary>
    public void ChangeQueuePageLockPrev(ELobbyPage page, ELobbyPage prevPage, int gateWay = 0)
    {
        ChangeQueuePage(page, gateWay);
        _queuedPrevPage = prevPage;
        _lockPrev = true;
    }

    public void ChangePrevPage()
    {
        ChangeTargetPage(_prevPage != ELobbyPage.None ? _prevPage : ELobbyPage.MainLobby, 0);
    }

    public void UpdatePage()
    {
        LobbyPage current = _currentPage != ELobbyPage.None ? GetPage(_currentPage) : null;
        if (current != null && current.pageOpen)
        {
            current.UpdatePage();
        }
    }

    // The lobby's session side (LobbyUI.Session.cs) keeps the lobby server alive and records the page.
    partial void UpdateChatHeartbeat();

    partial void OnPageChanged(ELobbyPage page);

    private LobbyPage GetPage(ELobbyPage page)
    {
        LobbyPage found;
        if (page == ELobbyPage.None)
        {
            return null;
        }
        if (_pages.TryGetValue(page, out found))
        {
            return found;
        }
        Transform held = transform.Find(page.ToString());
        GameObject go = held != null ? held.gameObject : new GameObject(page.ToString());
        go.transform.SetParent(transform, false);
        go.SetActive(false);
        Type script = FindScript(page) ?? typeof(LobbyPage);
        found = (LobbyPage)(go.GetComponent(script) ?? go.AddComponent(script));
        GlobalUI.AddBlankWidgets(found);
        _pages[page] = found;
        return found;
    }

    private static Type FindScript(ELobbyPage page)
    {
        string name;
        if (!_scriptNames.TryGetValue(page, out name))
        {
            name = page.ToString();
        }
        Type type = typeof(LobbyUI).Assembly.GetType(name);
        return type != null && typeof(LobbyPage).IsAssignableFrom(type) ? type : null;
    }
}
