/*
 * Collects Unity log messages into draggable IMGUI console windows and draws a debug overlay, and
 * it also samples memory figures for display. While the GUIConsole component is enabled,
 * _HandleLog receives every log message and stores it in a single ConsoleWindows whose Content
 * string the message contains. OnGUI then draws, in order, an info box with build, user, FPS, ping
 * and fixed lines, the memory box from Console.Memory, each window's tab button and window when
 * Enable is set, and the toggle button panel. MemoryTracker fills a uint array indexed by
 * eCategory in each Update, and OnGUIMemoryTracker formats that array in the chosen unit. Both
 * boxes share the skin's "Box" style, and each sets the style's colour and size again just before
 * it draws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Utility;

public class GUIConsole : Assets.Scripts.Cores.Presenter
{
    /// <summary>
    /// 로그 유형별 출력 컬러값 일람
    /// </summary>
    static readonly Dictionary<LogType, Color> _logTypeColors = new Dictionary<LogType, Color>
    {
        {LogType.Log, Color.white},
        {LogType.Error, Color.red},
        {LogType.Exception, Color.red},
        {LogType.Assert, Color.white},
        {LogType.Warning, Color.yellow},
    };

    /// <summary>
    /// 실행여부
    /// </summary>
    public bool Enable { get; set; }

    /// <summary>
    /// 콘솔 윈도우 클래스
    /// </summary>
    public class ConsoleWindows
    {
        /// <summary>
        /// 분별 문자열
        /// </summary>
        public string Content;

        /// <summary>
        /// 윈도우 ID
        /// </summary>
        public int ID;

        /// <summary>
        /// 윈도우 처리용 GUI 레퍼런스
        /// </summary>
        public Rect WindowRect;

        /// <summary>
        /// ConsoleWindow 함수 레퍼런스
        /// </summary>
        public GUI.WindowFunction Func;

        /// <summary>
        /// 창이름
        /// </summary>
        public string Title;

        /// <summary>
        /// 창 타이틀 GUI
        /// </summary>
        public Rect TitleRect;

        /// <summary>
        /// 버튼 Clear
        /// </summary>
        public GUIContent ButtonClear;

        /// <summary>
        /// 체크박스 Collapse
        /// </summary>
        public GUIContent CheckboxCollapse;

        /// <summary>
        /// 스크롤 위치
        /// </summary>
        public Vector2 ScrollPosition;

        /// <summary>
        /// 가시성 여부
        /// </summary>
        public bool Visible;

        /// <summary>
        /// 탭 버튼
        /// </summary>
        public GUIContent Tab;

        /// <summary>
        /// 숨김 여부
        /// </summary>
        public bool Collapse;

        /// <summary>
        /// 갱신 여부
        /// </summary>
        public bool Refresh;

        /// <summary>
        /// 드래그 유지 여부
        /// </summary>
        public bool DragHold;

        /// <summary>
        /// 로그 리스트
        /// </summary>
        public List<Log> Logs;

        /// <summary>
        /// ConsoleWindows 생성자
        /// </summary>
        /// <param name="content"></param>
        /// <param name="rc"></param>
        /// <param name="func"></param>
        public ConsoleWindows(
            string content,
            Rect rc, GUI.WindowFunction func)
        {
            Content = content;
            // The ID is the absolute value of the Content hash, so it is a non-negative number.
            // Del and Get compute the same value, which means a window is found by its Content
            // string alone. If two contents share an absolute hash, only the first matching window
            // can be found.
            ID = 0 > (Content.GetHashCode()) ? (Content.GetHashCode() * (-1)) : Content.GetHashCode();
            WindowRect = rc;
            Func = func;
            // An empty Content shows as "[Console]". Note that an empty string is contained in
            // every message, so such a window matches every log that reaches it in _HandleLog.
            Title = Content.Equals(string.Empty) ? "[Console]" : Content;
            // This strip is the full window width and 20 pixels tall. _ConsoleWindow passes it to
            // GUI.DragWindow, so the window can only be dragged by its top strip.
            TitleRect = new Rect(0, 0, WindowRect.width, 20);
            ButtonClear = new GUIContent("Clear");
            CheckboxCollapse = new GUIContent(" Hide repeat messages");
            ScrollPosition = Vector2.zero;
            // New windows start hidden. Only their tab button is drawn until it is clicked.
            Visible = false;
            Tab = new GUIContent(Title);
            Collapse = false;
            Refresh = false;
            DragHold = false;
            Logs = new List<Log>();
        }

        /// <summary>
        /// 화면 출력
        /// </summary>
        public void OnConsole()
        {
            if (Visible)
            {
                // GUILayout.Window returns the rectangle after any drag. Storing it back is what
                // keeps the window at its new position on the next frame.
                WindowRect = GUILayout.Window(ID, WindowRect, Func, Title);
            }

            // The label names the action a click will take: "OFF" while the window is shown and
            // "ON" while it is hidden.
            Tab.text = Title + " : " + (Visible ? "OFF" : "ON");
            // The tab button is drawn even when the window is hidden, because it is the only way
            // to open the window again.
            if (GUILayout.Button(Tab, GUILayout.ExpandWidth(false)))
            {
                Visible = !Visible;
            }

        }
    }

    /// <summary>
    /// 활성/비활성화 기능 임시 UI 버튼들
    /// </summary>
    public class ToggleEnableWindow
    {
        /// <summary>
        /// 토글 버튼 갯수
        /// </summary>
        const int ToggleEnableCount = 7;

        /// <summary>
        /// 토글 버튼 글자내용들
        /// </summary>
        UnityEngine.GUIContent[] ToggleButton = new UnityEngine.GUIContent[ToggleEnableCount];

        /// <summary>
        /// 버튼 UI 영역 크기
        /// </summary>
        const int BtnWidth = 150;

        /// <summary>
        /// 버튼 전체창 왼쪽 시작 위치
        /// </summary>
        int BtnLeft = Screen.width - BtnWidth;

        /// <summary>
        /// 버튼 전체 드로잉 영역 (전체창 보이기 버튼)
        /// </summary>
        Rect BtnShowRect;

        /// <summary>
        /// 버튼 전체 드로잉 영역 (전체창 상시)
        /// </summary>
        Rect BtnBeginRect;

        /// <summary>
        /// 전체창 출력 여부
        /// </summary>
        bool Visible;

        /// <summary>
        /// Active상태 정보 갱신
        /// </summary>
        UnityEngine.GUIContent ActiveButton = new UnityEngine.GUIContent("[Active]");

        /// <summary>
        /// When the guard below returns early, ToggleButton stays full of nulls and both rectangles
        /// stay zero. OnDraw has the same guard, so it never reads them in that case.
        /// </summary>
        public ToggleEnableWindow()
        {
            // The panel exists only when PATCH_TYPE equals the enum's default value, which is the
            // member whose value is zero.
            if (Core.Presenter.Get<ResourceManager>().PATCH_TYPE != default(ResourceManager.PATCHType)) return;
            // The casts cover EToggleEnable values 0 through ToggleEnableCount - 1, which is 0
            // through 6.
            for (int i = 0; i < ToggleEnableCount; ++i)
            {
                var status = Core.Presenter.Get<ResourceManager>().IsToggleEnable((ResourceManager.EToggleEnable)i) ? "On" : "Off";
                ToggleButton[i] = new UnityEngine.GUIContent(((ResourceManager.EToggleEnable)i).ToString() + " (" + status + ")");
            }

            // InitToggleEnable runs after the labels are built, so the first labels show the state
            // from before this call. OnDraw rewrites every label on each frame it draws, so a
            // stale label is never shown.
            Core.Presenter.Get<ResourceManager>().InitToggleEnable();

            // Wide screens pin the column at 1130, which is 1280 - 150. For example, a 1920-wide
            // screen still uses 1130, while a 1024-wide screen uses 1024 - 150 = 874.
            if (Screen.width > 1280)
            {
                BtnLeft = 1130;
            }

            // 전체창 보이기 버튼
            BtnShowRect = new Rect(BtnLeft, 0, BtnWidth, 200);

            // 전체창 상시
            BtnBeginRect = new Rect(BtnLeft, 30, BtnWidth, 200);
        }

        public void OnDraw()
        {
            // Drawing needs the same PATCH_TYPE condition as the constructor, plus ShowActiveGUI
            // set to true.
            if (Core.Presenter.Get<ResourceManager>().PATCH_TYPE != default(ResourceManager.PATCHType)) return;
            if (Core.Presenter.Get<ResourceManager>().ShowActiveGUI != true) return;

            GUILayout.BeginArea(BtnShowRect);
            // The text shows the action the next click will take, in the same way as the console
            // tabs.
            ActiveButton.text = "[Active] : " + (Visible ? "OFF" : "ON");
            if (GUILayout.Button(ActiveButton))
                Visible = !Visible;
            GUILayout.EndArea();

            // While the panel is closed, only the "[Active]" button is drawn.
            if (!Visible)
            {
                return;
            }

            for (int i = 0; i < ToggleEnableCount; ++i)
            {
                // Each button moves down 50 pixels, so buttons 0 to 6 sit at y = 50, 100, ... 350.
                // The 200-pixel area height overlaps the next area, but each area holds only one
                // button.
                BtnBeginRect.Set(
                    BtnBeginRect.xMin, (i + 1) * 50, BtnBeginRect.width, BtnBeginRect.height);
                GUILayout.BeginArea(BtnBeginRect);
                // The state is queried on every frame, so the label follows changes made by
                // ToggleEnableObject or by any other code.
                var status = Core.Presenter.Get<ResourceManager>().IsToggleEnable((ResourceManager.EToggleEnable)i) ? "On" : "Off";
                ToggleButton[i].text = ((ResourceManager.EToggleEnable)i).ToString() + " (" + status + ")";
                if (GUILayout.Button(ToggleButton[i]))
                {
                    // The click only asks ResourceManager to flip the state. The label shows the
                    // new state on the next frame.
                    Core.Presenter.Get<ResourceManager>().ToggleEnableObject((ResourceManager.EToggleEnable)i);
                }
                GUILayout.EndArea();
            }
        }

        /// <summary>
        /// Draws a column of twelve ability labels in the lower left corner. The figures come from
        /// the local player's current weapon and from the character's Status.
        /// </summary>
        public void OnDraw_PlayerAbilityValue()
        {
            // The three guards stop the drawing before any of the null dereferences below could
            // happen.
            if (Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer == null) return;
            if (Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter == null) return;
            if (Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.currentWeapon == null) return;

            int x = 10, w = 500, h = 260;
            // The block is anchored to the bottom of the screen. For example, a screen height of
            // 1080 gives y = 1080 - 260 = 820.
            int y = Screen.height - h;
            Rect rc = new Rect(x, y, w, h);

            GUILayout.BeginArea(rc); string text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.FireRate)} : {Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.currentWeapon.Status.FireRate}";
            GUILayout.Label(text); GUILayout.EndArea();

            // Each label area moves down 20 pixels while keeping its 260-pixel height. The twelve
            // labels therefore start at offsets 0 through 220 from y.
            rc.Set(x, rc.yMin + 20, w, h);
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.Damage)} : {Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.currentWeapon.Status.DamageAdd}";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.Critical)} : {Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.Status.Critical}";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            // The ratio is multiplied by 100 for display, so 0.5 is shown as "50%".
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.CriticalDagmageRatio)} : {Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.Status.CriticalDagmageRatio * 100f}%";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.PiercingRatio)} : {Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.Status.Piercing}";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.FinalDamageRatio)} : {(Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.currentWeapon.Status.FinalDamageRatio * 100.0f)}%";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            // This label uses fixed text rather than GetAbilityName, and it shows the weapon's raw
            // ReloadSpeed without any scaling.
            GUILayout.BeginArea(rc); text = $"재장전시간 : {(Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.currentWeapon.Status.ReloadSpeed)}";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.Armor)} : {Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.Status.Armor}";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.DamageReduceRatio)} : {(Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.Status.DamageReduceRatio * 100.0f)}%";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.CriResist)} : {Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.Status.CriResist}";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            // The same percentage conversion is used here: a reduction of 0.15 is shown as "15%".
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.ReloadSpeedReduce)} : {(Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.Status.ReloadSpeedReduce * 100.0f)}%";
            GUILayout.Label(text); GUILayout.EndArea();

            rc.Set(x, rc.yMin + 20, w, h);
            GUILayout.BeginArea(rc); text = $"{Core.Presenter.Get<SFManager>().GetAbilityName(EAbilityType.ItemDamagePower)} : {Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.Status.ItemDamagePower}";
            GUILayout.Label(text); GUILayout.EndArea();
        }
    }

    /// <summary>
    /// 분배까지 유지되는 로그 기록법
    /// </summary>
    public struct Log
    {
        /// <summary>
        /// This holds the message after _HandleLog has removed the window's prefix characters, not
        /// the text exactly as it was logged.
        /// </summary>
        public string mMessage;
        public string mStackTrace;
        public LogType mType;
    }

    /// <summary>
    /// Font 크기
    /// </summary>
    int _fontSize;

    /// <summary>
    /// Font 출력 스타일
    /// </summary>
    FontStyle _fontStyle;

    /// <summary>
    /// Font 출력 스타일
    /// </summary>
    GUIStyle _style;

    /// <summary>
    /// 콘솔 윈도우 리스트
    /// </summary>
    List<ConsoleWindows> _consoleWindows;

    /// <summary>
    /// 메세지 리스트
    /// </summary>
    List<string> _fixedLogs;

    /// <summary>
    /// 활성/비활성화 기능 임시 UI
    /// </summary>
    private ToggleEnableWindow _toggleEnableWindow = null;

    /// <summary>
    /// ConsoleLog 활성화
    /// </summary>
    private bool isShowConsoleLog_ReleaseVer = false;

    /// <summary>
    /// 콘솔 윈도우 추가
    /// </summary>
    /// <param name="content"></param>
    /// <param name="rc"></param>
    public ConsoleWindows Add(string content, Rect rc)
    {
        // Every window shares _ConsoleWindow as its window function. That function uses the
        // windowID argument to find the window it should draw.
        ConsoleWindows consoleWindow =
            new ConsoleWindows(content, rc, _ConsoleWindow);
        // Add does not check for an existing window with the same content, so a duplicate gets the
        // same ID.
        _consoleWindows.Add(consoleWindow);

        return consoleWindow;
    }

    /// <summary>
    /// 콘솔 윈도우 제거
    /// </summary>
    /// <param name="content"></param>
    public void Del(string content)
    {
        // The ID is recomputed from content in the same way as the ConsoleWindows constructor, and
        // Find returns the first window with that ID.
        ConsoleWindows consoleWindow = _consoleWindows.Find
        (
            val => val.ID.Equals(0 > (content.GetHashCode()) ? (content.GetHashCode() * (-1)) : content.GetHashCode())
        );

        if (consoleWindow != null)
        {
            // The logs are cleared before removal, in the same way as OnApplicationQuit.
            consoleWindow.Logs.Clear();
            _consoleWindows.Remove(consoleWindow);
        }
    }

    /// <summary>
    /// 특정한 콘솔 윈도우를 반환
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public ConsoleWindows Get(string content)
    {
        ConsoleWindows consoleWindow = _consoleWindows.Find
        (
            val => val.ID.Equals(0 > (content.GetHashCode()) ? (content.GetHashCode() * (-1)) : content.GetHashCode())
        );

        if (consoleWindow != null) return consoleWindow;
        return null;
    }

    /// <summary>
    /// 출력 메세지 추가
    /// </summary>
    /// <param name="message"></param>
    public void AddFixedLog(string message)
    {
        _fixedLogs.Add(message);
    }

    /// <summary>
    /// 출력 메세지 갱신
    /// </summary>
    /// <param name="index"></param>
    /// <param name="message"></param>
    public void ChangeFixedLog(int index, string message)
    {
        // An index outside 0 to Count - 1 is ignored without raising an error.
        if (0 <= index && _fixedLogs.Count > index)
        {
            _fixedLogs[index] = message;
        }
    }

    /// <summary>
    /// 출력 메세지 삭제
    /// </summary>
    /// <param name="index"></param>
    public void DelFixedLog(int index)
    {
        if (0 <= index && _fixedLogs.Count > index)
        {
            string message = _fixedLogs[index];
            // Remove deletes by value, so when two entries hold the same text, the first equal
            // entry is the one removed.
            _fixedLogs.Remove(message);
        }
    }

    /// <summary>
    /// 출력 메세지 갯수
    /// </summary>
    /// <returns></returns>
    public int GetFixedLogCount()
    {
        return _fixedLogs.Count;
    }

    /// <summary>
    /// 종료 시점
    /// </summary>
    void OnApplicationQuit()
    {
        // Every window's log list is emptied before the window list itself is cleared.
        for (int index = 0; index < _consoleWindows.Count; ++index)
        {
            _consoleWindows[index].Logs.Clear();
        }
        _consoleWindows.Clear();
    }

    /// <summary>
    /// 활성화 시점
    /// </summary>
    protected override void Awake()
    {
        // The overlay starts hidden. The Enable property is public, so it can be turned on from
        // outside.
        Enable = false;

        _fontSize = 24;
        _fontStyle = FontStyle.Normal;
        // This private style is used only for log lines inside the windows. _ConsoleWindow sets
        // its colour for each line.
        _style = new GUIStyle();
        _style.fontSize = _fontSize;
        _style.alignment = TextAnchor.MiddleLeft;

        _consoleWindows = new List<ConsoleWindows>();
        _fixedLogs = new List<string>();

        // This flag is the only way to show the overlay when PATCH_TYPE is Release.
        if (Util.IsMobileConfig("SHOW_CONSOLE_LOG"))
            isShowConsoleLog_ReleaseVer = true;
    }

    /// <summary>
    /// 화면출력 함수
    /// </summary>
    void OnGUI()
    {
        // Release Ver.는 console log 출력 X
        if (Core.Presenter.Get<ResourceManager>().PATCH_TYPE == ResourceManager.PATCHType.Release && !isShowConsoleLog_ReleaseVer) return;
        
        // 최상단에 출력해야 함!
        if (Enable)
        {
            // This is the skin's shared Box style, which MemoryTracker also sets to yellow.
            // Setting cyan and the font size here on every frame keeps this box's appearance
            // regardless of that.
            var style2 = GUI.skin.GetStyle("Box");
            style2.alignment = TextAnchor.MiddleLeft;
            style2.fontSize = _fontSize;
            style2.normal.textColor = Color.cyan;

            // The string is rebuilt on every OnGUI call. It reads the current values for version,
            // USN, FPS and network latency each time.
            string message = "Client Version : " + Core.Presenter.Get<Versions>().BuildVersion + 
                " Real Usn : " + Core.Singleton.Get<GameRegistry>().User.USN.ToString() +
                "\nFPS : " + Assets.Scripts.Cores.Core.Process.FPS +
                "\nPVP Ping : " + Core.Singleton.Get<GameNet>().Latency.ToString() + "ms";
            // Each fixed log adds one line under the built-in lines, in list order, so index 0
            // appears first.
            for (int index = 0; index < _fixedLogs.Count; ++index)
            {
                message += "\n";
                message += _fixedLogs[index];
            }

            // ExpandWidth(false) makes the box as wide as its longest line rather than the full
            // layout width.
            GUILayout.Box(message, style2, GUILayout.ExpandWidth(false));
        }

        // GUIConsoleMemoryTracker 실행
        Console.Memory.OnGUIMemoryTracker();

        // Windows and their tab buttons are drawn only while Enable is set. Logs are still
        // collected while it is off.
        if (Enable)
        {
            int conWinMax = _consoleWindows.Count;
            for (int index = 0; index < conWinMax; ++index)
            {
                _consoleWindows[index].OnConsole();
            }
        }

        // 활성/비활성화 기능 임시 UI
        if (_toggleEnableWindow == null) _toggleEnableWindow = new ToggleEnableWindow();
        // The panel is constructed on the first OnGUI call and then reused. Its constructor's
        // PATCH_TYPE check and Screen.width reading therefore happen only once.
        _toggleEnableWindow.OnDraw();
    }

    /// <summary>
    /// 활성화 시점
    /// </summary>
    void OnEnable()
    {
        // Messages are captured only between OnEnable and OnDisable. Logs raised while the
        // component is disabled never reach any window.
        Application.RegisterLogCallback(_HandleLog);
    }

    /// <summary>
    /// 비활성화 시점
    /// </summary>
    void OnDisable()
    {
        Application.RegisterLogCallback(null);
    }

    /// <summary>
    /// 콘솔 윈도우 처리 구문
    /// </summary>
    /// <param name="windowID"></param>
    void _ConsoleWindow(int windowID)
    {
        // All windows share this function. The loop finds the window whose ID matches the windowID
        // that GUILayout.Window passed in.
        int conWinMax = _consoleWindows.Count;
        for (int index = 0; index < conWinMax; ++index)
        {
            ConsoleWindows consoleWindow = _consoleWindows[index];
            if (consoleWindow.ID.Equals(windowID))
            {
                // ScrollPosition is a field, so the value assigned here and the .y set below both
                // persist between frames.
                consoleWindow.ScrollPosition = GUILayout.BeginScrollView(consoleWindow.ScrollPosition);

                int logMax = consoleWindow.Logs.Count;
                for (int logCount = 0; logCount < logMax; ++logCount)
                {
                    Log log = consoleWindow.Logs[logCount];
                    if (consoleWindow.Collapse)
                    {
                        // Collapse hides a line only when its message equals the line directly
                        // before it, whatever the types. For example, the messages A, A, B, A are
                        // drawn as A, B, A.
                        bool isSameLog = (logCount > 0) && (log.mMessage == consoleWindow.Logs[logCount - 1].mMessage);
                        if (isSameLog)
                        {
                            continue;
                        }
                    }

                    _style.fontSize = _fontSize;
                    _style.fontStyle = _fontStyle;
                    // The dictionary covers Log, Warning, Error, Exception and Assert, so every
                    // LogType value has a colour.
                    _style.normal.textColor = _logTypeColors[log.mType];
                    GUILayout.Label(log.mMessage, _style);
                }

                if (consoleWindow.Refresh)
                {
                    // Positive infinity is clamped to the end of the content, so the view jumps to
                    // the newest log. Refresh is then cleared so the user can scroll freely until
                    // the next log arrives.
                    consoleWindow.ScrollPosition.y = float.PositiveInfinity;
                    consoleWindow.Refresh = false;
                }

                GUILayout.EndScrollView();

                GUILayout.BeginHorizontal();
                // Clear removes the stored logs themselves, not just the lines shown.
                if (GUILayout.Button(consoleWindow.ButtonClear))
                {
                    consoleWindow.Logs.Clear();
                }
                consoleWindow.Collapse = GUILayout.Toggle(consoleWindow.Collapse, consoleWindow.CheckboxCollapse, GUILayout.ExpandWidth(false));

                GUILayout.EndHorizontal();

                // Setting DragHold prevents dragging by the title strip. All other controls in the
                // window still work.
                if (!consoleWindow.DragHold)
                {
                    // 윈도우 드래그
                    GUI.DragWindow(consoleWindow.TitleRect);
                }
            }
        }
    }

    /// <summary>
    /// 로그 갱신 
    /// </summary>
    /// <param name="message"></param>
    /// <param name="stackTrace"></param>
    /// <param name="type"></param>
    void _HandleLog(string message, string stackTrace, LogType type)
    {
        // The loop runs from the newest window to the oldest, so when more than one Content
        // matches, the most recently added window takes the message.
        for (int i = _consoleWindows.Count - 1; i >= 0; --i)
        {
            ConsoleWindows consoleWin = _consoleWindows[i];
            // 해당 하는 콘솔 윈도우 일치 할때만 로그 출력
            if (message.Contains(consoleWin.Content))
            {
                // 분류 표시 구분 이름 제거(출력 메모리 절감)
                message = message.Substring(consoleWin.Content.Length);

                // The prefix is removed by cutting the first Content.Length characters. For
                // example, Content "[Net]" with message "[Net] up" stores " up".
                consoleWin.Logs.Add(new Log { mMessage = message, mStackTrace = stackTrace, mType = type });
                // The next _ConsoleWindow pass sees this flag and scrolls the window to the
                // bottom.
                consoleWin.Refresh = true;
                // Stopping here delivers each message to at most one window, so later matches are
                // not checked.
                break;
            }
        }
    }
}

/// <summary>
/// Holds the latest memory figures, one per eCategory, in _values. Update refreshes them each
/// frame, and OnGUIMemoryTracker prints them.
/// </summary>
public class MemoryTracker : Assets.Scripts.Cores.Presenter
{
    /// <summary>
    /// The text is built for each draw and reset to empty afterwards, so lines never build up
    /// across frames.
    /// </summary>
    string _message = string.Empty;
    public eUnit Unit = eUnit.Mbyte;
    /// <summary>
    /// There is one slot per category below Count, which makes nine slots in all.
    /// </summary>
    uint[] _values = new uint[(uint)eCategory.Count];
    /// <summary>
    /// The flag starts true, so the first Update records GarbageCollectMemory and resets
    /// GarbageIncreaseMemory to zero.
    /// </summary>
    bool _eventGarbageCollect = true;

    /// <summary>
    /// 실행여부
    /// </summary>
    public bool Enable { get; set; }

    /// <summary>
    /// 시작 시점
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Enable = false;
    }

    /// <summary>
    /// 화면 출력
    /// </summary>
    public void OnGUIMemoryTracker()
    {
        if (Enable.Equals(false))
        {
            return;
        }

        // This shares the skin's Box style with GUIConsole's info box, so the colour and size are
        // set again here before drawing.
        GUIStyle style = GUI.skin.GetStyle("Box");
        style.alignment = TextAnchor.MiddleLeft;
        style.fontSize = 24;
        style.normal.textColor = Color.yellow;

        for (eCategory category = eCategory.MonoHeapSize; category < eCategory.Count; ++category)
        {
            int idx = (int)category;
            // A newline comes before every entry except the first (MonoHeapSize), so there is no
            // trailing line break.
            if (0 < idx)
            {
                _message += "\n";
            }

            _message += category.ToString();
            _message += " : ";
            // Mbyte uses the float overload and keeps fractions, and other units use integer
            // division. For example, 1,572,864 bytes gives 1.50 in Mbyte, and 1,500 bytes gives 1
            // in Kbyte.
            _message +=
                _NumPrint<float>
                (
                    Unit.Equals(eUnit.Mbyte) ? _CalcUnit(((float)_values[(int)category])) : (float)_CalcUnit(_values[(int)category])
                );
        }

        GUILayout.Box(_message, style, GUILayout.ExpandWidth(false));

        _message = string.Empty;
    }

    /// <summary>
    /// 유니티 엔진의 GC 호출 이벤트
    /// </summary>
    public void EventGarbageCollect()
    {
        // Only a flag is set here. The GC figures are read on the next Update, as that is where
        // _GetCategory samples them.
        _eventGarbageCollect = true;
    }

    /// <summary>
    /// 페데이터 갱신
    /// </summary>
    void Update()
    {
        // The enum order matters. GarbageIncreaseMemory (6) and GarbageCollectMemory (7) are
        // computed against the previous frame's GarbageCurrentMemory, because slot 8 is refreshed
        // last in this loop.
        for (eCategory category = eCategory.MonoHeapSize; category < eCategory.Count; ++category)
        {
            int idx = (int)category;
            switch (category)
            {
                case eCategory.GarbageIncreaseMemory:
                    // Unlike the other slots, this one accumulates. Each frame adds the growth
                    // since the last frame. For example, a previous total of 10,000,000 and a
                    // current total of 10,200,000 add 200,000.
                    _values[(int)category] += _GetCategory(category);
                    break;

                case eCategory.GarbageCollectMemory:
                    if (_eventGarbageCollect.Equals(true))
                    {
                        // A collection event restarts growth counting from zero and records the
                        // amount freed once. The slot then keeps that value until the next event.
                        _values[(int)eCategory.GarbageIncreaseMemory] = 0;
                        _values[(int)category] = _GetCategory(category);
                        _eventGarbageCollect = false;
                    }
                    break;

                default:
                _values[idx] = _GetCategory(category);
                break;
            }
        }
    }

    /// <summary>
    /// 단위 획득
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    uint _GetCategory(eCategory category)
    {
        switch (category)
        {
            case eCategory.MonoHeapSize:
                return UnityEngine.Profiling.Profiler.GetMonoHeapSize();
            case eCategory.MonoUsedSize:
                return UnityEngine.Profiling.Profiler.GetMonoUsedSize();
            case eCategory.TotalAllocateMemory:
                return UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory();
            case eCategory.TotalReservedMemory:
                return UnityEngine.Profiling.Profiler.GetTotalReservedMemory();
            case eCategory.TotalUnusedReservedMemory:
                return UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemory();
            case eCategory.UsedHeapSize:
                return UnityEngine.Profiling.Profiler.usedHeapSize;
            case eCategory.GarbageIncreaseMemory:
                // This is the GC total now minus the snapshot from the previous frame.
                return ((uint)(System.GC.GetTotalMemory(false)) - _values[(int)eCategory.GarbageCurrentMemory]);
            case eCategory.GarbageCollectMemory:
                // This is the amount freed since the last snapshot, reported as 0 before any
                // snapshot exists. For example, a snapshot of 12,000,000 and a current total of
                // 9,000,000 give 3,000,000.
                return ((uint)((_values[(int)eCategory.GarbageCurrentMemory].Equals(0u)) ? 0 : (_values[(int)eCategory.GarbageCurrentMemory] - System.GC.GetTotalMemory(false))));
            case eCategory.GarbageCurrentMemory:
                // The long total is cast to uint to fit the array.
                return (uint)(System.GC.GetTotalMemory(false));
        }

        // This is reached only for Count or any other value that the cases above do not list.
        return 0;
    }

    /// <summary>
    /// 단위 처리
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    uint _CalcUnit(uint val)
    {
        switch (Unit)
        {
            case eUnit.Byte: // default
                break;

            case eUnit.Kbyte:
                // Integer division drops the remainder, so 1,500 bytes becomes 1.
                val = val / 1024;
                break;

            case eUnit.Mbyte:
                // 5,000,000 bytes becomes 4 here, because the integer division truncates 4.77.
                val = val / (1024 * 1024);
                break;
        }

        return val;
    }

    /// <summary>
    /// 단위 처리
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    float _CalcUnit(float val)
    {
        switch (Unit)
        {
            case eUnit.Byte: // default
                break;

            case eUnit.Kbyte:
                val = val / 1024.0f;
                break;

            case eUnit.Mbyte:
                // The float division keeps the fraction, so 5,000,000 bytes becomes about 4.77.
                val = val / (1024.0f * 1024.0f);
                break;
        }

        return val;
    }

    /// <summary>
    /// 포멧 문자열 반환
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="val"></param>
    /// <returns></returns>
    string _NumPrint<T>(T val)
    {
        // Mbyte values show two decimals, and other units show whole numbers with group
        // separators. The unit name is appended with no space, for example "4.77Mbyte" or
        // "1,465Kbyte".
        return (string.Format(Unit.Equals(eUnit.Mbyte) ? "{0:F2}" : "{0:N0}", val)) + Unit.ToString();
    }

    /// <summary>
    /// 페데이터의 열거체 묶음
    /// </summary>
    enum eCategory : int
    {
        /// <summary>
        /// MonoHeapSize
        /// </summary>
        MonoHeapSize = 0,

        /// <summary>
        /// MonoUsedSize
        /// </summary>
        MonoUsedSize,

        /// <summary>
        /// TotalAllocateMemory
        /// </summary>
        TotalAllocateMemory,

        /// <summary>
        /// TotalReservedMemory
        /// </summary>
        TotalReservedMemory,

        /// <summary>
        /// TotalUnusedReservedMemory
        /// </summary>
        TotalUnusedReservedMemory,

        /// <summary>
        /// UsedHeapSize
        /// </summary>
        UsedHeapSize,

        /// <summary>
        /// GarbageIncreaseMemory
        /// </summary>
        GarbageIncreaseMemory,

        /// <summary>
        /// GarbageCollectMemory
        /// </summary>
        GarbageCollectMemory,

        /// <summary>
        /// GarbageCurrentMemory
        /// </summary>
        GarbageCurrentMemory,

        /// <summary>
        /// Count
        /// </summary>
        Count,
    }

    /// <summary>
    /// 출력 단위 정의
    /// </summary>
    public enum eUnit : int
    {
        /// <summary>
        /// Byte
        /// </summary>
        Byte = 0,

        /// <summary>
        /// Kbyte
        /// </summary>
        Kbyte,

        /// <summary>
        /// Mbyte
        /// </summary>
        Mbyte,
    }
}
