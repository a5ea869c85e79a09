// The host: plays Unity's part. It builds the objects each scene file would hold, runs frames at a
// fixed step and reads typed commands that stand for a player's input.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    private const float FrameTime = 1f / 30f;

    public static void Main(string[] args)
    {
        // The game's servers run on this machine; the game's own web address reaches the web
        // server stand-in through the proxy setting, which it answers for any host.
        using GameServer.LobbyServer lobby = new GameServer.LobbyServer();
        using GameServer.Web.WebServer web = new GameServer.Web.WebServer();
        lobby.Start();
        web.PvpPort = lobby.Port;
        // The lobby server names its players by their web account (unnamed ones by number).
        lobby.NicknameOf = usn => string.IsNullOrEmpty(web.FindUser(usn)?.Nick) ? "User" + usn : web.FindUser(usn).Nick;
        web.Start();
        Environment.SetEnvironmentVariable("http_proxy", web.Url);

        Scenes.Device = args.Contains("--device");
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadScene("Begin");
        PlayerLoop.RunFrame(FrameTime);
        Report();

        string line;
        while (!PlayerLoop.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                string frame = (inner.StackTrace ?? string.Empty).Split('\n').Select(l => l.Trim())
                    .FirstOrDefault(l => l.Contains(" in ") && l.Contains("/src/")) ?? string.Empty;
                System.Console.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message + (frame.Length > 0 ? " " + frame : string.Empty));
            }
        }
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "frames":
                RunFrames(int.Parse(words[1]));
                Report();
                break;
            case "call":
                // call <Component type> <method> [value ...]: what a button wired to that handler would do,
                // the values standing for the ones the button passes (e.g. which popup button); on an object's
                // name every component that has the method is called, as NGUI's message to the object does
                string[] values = words.Skip(3).ToArray();
                foreach (Component target in Targets(words[1], words[2]))
                {
                    // The handler the values fit; a text with spaces goes whole to a last string parameter (a
                    // chat line), a parameter left out takes its default.
                    object[] arguments = null;
                    MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(m => m.Name == words[2]).OrderBy(m => m.GetParameters().Length == values.Length ? 0 : 1)
                        .First(m => (arguments = Arguments(m.GetParameters(), values)) != null);
                    method.Invoke(target, arguments);
                }
                RunFrames(1);
                Report();
                break;
            case "drag":
                // drag X1 Y1 X2 Y2 [frames]: a finger pressed at the first screen point, moved to the second over
                // the frames (10 if not given) and lifted
                Drag(new Vector2(float.Parse(words[1]), float.Parse(words[2])), new Vector2(float.Parse(words[3]), float.Parse(words[4])),
                    words.Length > 5 ? int.Parse(words[5]) : 10);
                Report();
                break;
            case "key":
                // key KeyCode: the key held for one frame (Escape stands for the back key)
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                RunFrames(1);
                Input.SetKey(KeyCode.None);
                Report();
                break;
            case "keys":
                // keys TEXT: the text typed on the keyboard in one frame, taken by the focused on-screen (OnGUI) text field
                GUI.SetTyped(string.Join(" ", words.Skip(1)));
                RunFrames(1);
                GUI.SetTyped(string.Empty);
                Report();
                break;
            case "pause":
                // pause SECONDS: the app goes to the background, stays there that long (no frames) and comes back
                PlayerLoop.Broadcast("OnApplicationPause", true);
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1])));
                PlayerLoop.Broadcast("OnApplicationPause", false);
                RunFrames(1);
                Report();
                break;
            case "add":
                // add ObjectName ScriptType: the script added to that object (made if none), as in the editor
                GameObject holder = GameObject.Find(words[1]) ?? new GameObject(words[1]);
                holder.AddComponent(typeof(GameRegistry).Assembly.GetTypes().First(t => t.Name == words[2]));
                RunFrames(1);
                Report();
                break;
            case "type":
                // type Component InputField TEXT: the text typed into that input field of the component (a path of
                // fields such as uiPageInfo.input where the field sits in a widget group)
                object input = Find(words[1]);
                foreach (string name in words[2].Split('.'))
                    input = input.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(input);
                ((UIInput)input).value = string.Join(" ", words.Skip(3));
                RunFrames(1);
                Report();
                break;
            case "guest":
                // guest NAME: the guest account this device keeps becomes NAME (another player on the same
                // web server); the next boot (call PluginManager RestartGame) signs in as that player
                System.IO.File.WriteAllBytes(Application.persistentDataPath + "/GuestAccountInfo", System.Text.Encoding.Unicode.GetBytes(words[1]));
                break;
            case "show":
                Show(Find(words[1]));
                break;
            case "quit":
                PlayerLoop.Broadcast("OnApplicationQuit");
                Environment.Exit(0);
                break;
            default:
                System.Console.WriteLine("commands: frames N | call Component Method [value ...] | drag X1 Y1 X2 Y2 [frames] | key KeyCode | keys TEXT | pause SECONDS | add ObjectName ScriptType | type Component InputField TEXT | guest NAME | show Component | quit");
                break;
        }
    }

    // A typed value as a button's EventDelegate would pass it: enum values by name, numbers, strings, true/false.
    private static object Value(string text, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    // The values for those parameters, or null where they don't fit.
    private static object[] Arguments(ParameterInfo[] parameters, string[] values)
    {
        if (values.Length > parameters.Length && (parameters.Length == 0 || parameters.Last().ParameterType != typeof(string)))
            return null;
        if (values.Length > parameters.Length)
            values = values.Take(parameters.Length - 1).Append(string.Join(" ", values.Skip(parameters.Length - 1))).ToArray();
        try
        {
            return parameters.Select((p, i) => i < values.Length ? Value(values[i], p.ParameterType)
                : p.HasDefaultValue ? p.DefaultValue : throw new FormatException()).ToArray();
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
        {
            return null;
        }
    }

    /// <summary>
    /// Runs frames at the fixed step, as fast as the clock allows, so that replies from the
    /// servers arrive in game time as they would on a device.
    /// </summary>
    private static void RunFrames(int count)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 1; i <= count && !PlayerLoop.QuitRequested; i++)
        {
            PlayerLoop.RunFrame(FrameTime);
            int ahead = (int)(i * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0)
                System.Threading.Thread.Sleep(ahead);
        }
    }

    private static void Drag(Vector2 from, Vector2 to, int frames)
    {
        Vector2 last = from;
        for (int i = 0; i <= frames + 1; i++)
        {
            Vector2 at = Vector2.Lerp(from, to, (float)i / frames);
            TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
            Input.SetTouches(new Touch { fingerId = 0, position = at, deltaPosition = at - last, deltaTime = FrameTime, tapCount = 1, phase = phase });
            last = at;
            RunFrames(1);
        }
        Input.SetTouches();
    }

    // The component of that type, or on the object of that name (or path of names) those that have the method
    // if one is named; NAME#N is the N-th (from 0) active one of that type or object name, as a list's rows.
    private static Component[] Targets(string name, string method = null)
    {
        int index = name.Contains('#') ? int.Parse(name.Substring(name.IndexOf('#') + 1)) : 0;
        name = name.Split('#')[0];
        Component[] all = UnityEngine.Object.FindObjectsOfType<Component>();
        Component[] found = all.Where(c => c.GetType().Name == name).Skip(index).Take(1).ToArray();
        if (found.Length == 0)
        {
            GameObject holder = all.Select(c => c.gameObject).Where(o => Named(o.transform, name.Split('/'))).Distinct().Skip(index).FirstOrDefault();
            found = holder == null ? found : holder.GetComponents<Component>().Where(c => method == null
                || c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == method)).ToArray();
        }
        if (found.Length == 0)
            throw new ArgumentException("nothing called " + name + " in the scene");
        return found;
    }

    // The object's name, or a path of names ending in it (SkillSlot1/Button: the slot's button).
    private static bool Named(Transform transform, string[] path)
    {
        for (int i = path.Length - 1; i >= 0; i--, transform = transform.parent)
        {
            if (transform == null || transform.name != path[i])
                return false;
        }
        return true;
    }

    // On an object's name, its first component that is not the engine's own (a row's label).
    private static Component Find(string name)
    {
        Component[] found = Targets(name);
        return found.FirstOrDefault(c => c.GetType().Assembly != typeof(Component).Assembly) ?? found[0];
    }

    private static void Show(Component component)
    {
        System.Console.WriteLine("  position = " + component.transform.position);
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            object value = field.GetValue(component);
            if ((value is string || value is ValueType) && field.DeclaringType.Assembly != typeof(Component).Assembly)
                System.Console.WriteLine("  " + field.Name.Replace(">k__BackingField", "").TrimStart('<') + " = " + value);
        }
    }

    private static void Report()
    {
        Assets.Scripts.Cores.Scenes.ScenePresenter presenter = Assets.Scripts.Cores.Core.ScenePresenter;
        System.Console.WriteLine("frame " + Time.frameCount + ", scene " + SceneManager.GetActiveScene().name
            + ", scene presenter " + (presenter != null ? presenter.GetType().Name : "none")
            + ", process " + (Assets.Scripts.Cores.Core.Process.Enable ? "enabled" : "locked"));

        // The web pages open (the terms, the notices); they stay until their popup's button closes them.
        foreach (UIWebView view in Resources.FindObjectsOfTypeAll<UIWebView>())
        {
            if (view.currentkey != null)
                System.Console.WriteLine("  web page: " + view.name);
        }

        // What the boot UI shows: the wait message and the system popups, the one on top last.
        DownloadUI download = DownloadUI.instance;
        if (download != null && download.gameObject.activeInHierarchy && download.IsShowDownloadingUI())
            System.Console.WriteLine("  download: " + (download.objConfirm.activeSelf ? download.uiTotalMB.text + " [OKBtnClick] [DenyBtnClcik]" : download.uiPercent.text));
        UI_BeforeLoadBundle beforeLoad = Assets.Scripts.Cores.Core.Presenter.Get<UI_BeforeLoadBundle>();
        if (beforeLoad == null)
            return;
        if (beforeLoad.IsShowLoadWaitUI)
            System.Console.WriteLine("  wait: " + beforeLoad.LoadWaitMessage);
        foreach (UI_BeforeLoadBundle.SystemPopup popup in beforeLoad.Popups)
            System.Console.WriteLine("  popup: " + popup.Message + " [" + string.Join("] [", popup.Buttons) + "]");
    }
}
