// The host's part of the scene files and prefabs: the objects each scene holds when Unity loads it,
// and the scripts a prefab carries when the game loads it.
using System;
using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using UnityEngine;

public static class Scenes
{
    // Set by the host's --device switch: the root gets the device build's values instead of the editor's.
    public static bool Device;

    /// <summary>
    /// Builds the scene's objects; a prefab whose name is a script of the game gets that script.
    /// </summary>
    public static void Build(string scene)
    {
        PlayerLoop.PrefabMade = GiveScript;
        if (scene == "Begin")
        {
            if (GameObject.Find("GameEngine") == null)
                BuildRoot();
            new GameObject("Intro").AddComponent<Intro>();
            BuildBootPopups();
        }
        else if (scene == "Lobby")
        {
            // The lobby camera carries the post effect and its option check, and the animator that
            // moves it to each page; the character stands in its view, touched on the Character layer.
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<Animator>();
            camera.AddComponent<CameraAnimControl>();
            camera.AddComponent<FxPro>();
            camera.AddComponent<PostEffectOptionCheck>();
            GameObject character = new GameObject("LobbyCharacter");
            character.layer = LayerMask.NameToLayer("Character");
            character.transform.position = new Vector3(0f, 0f, 5f);
            character.AddComponent<CapsuleCollider>();
            character.AddComponent<Animator>();
            Child("weapon_R_root", character.transform);
            character.AddComponent<LobbyCharacter>();
            // The exit dialog that the back key opens: its content and the banner downloaded into it.
            GameObject exit = new GameObject("Pop_Exit");
            exit.SetActive(false);
            Pop_Exit pop = exit.AddComponent<Pop_Exit>();
            pop.activeobj = Child("Content", exit.transform);
            pop.targettexture = Child("Banner", pop.activeobj.transform).AddComponent<UITexture>();
        }
        if (scene != "Begin" && scene != "Lobby")
            Map.Build(scene);
    }

    /// <summary>
    /// The persistent root of the Begin scene, with the presenters that live for the whole run.
    /// </summary>
    private static void BuildRoot()
    {
        GameObject root = new GameObject("GameEngine");
        root.SetActive(false);
        root.AddComponent<GameEngine>();
        root.AddComponent<GameFactory>();
        ResourceManager resources = root.AddComponent<ResourceManager>();
        if (Device)
        {
            // The device build's inspector values: bundles patched from the patch address and loaded from the cache.
            resources.PATCH_TYPE = ResourceManager.PATCHType.Release;
            resources.UseAssetBundle = true;
        }
        root.AddComponent<LoadControlFile>();
        root.AddComponent<LoadBundle>();
        root.AddComponent<ImportAssetBundles>();
        root.AddComponent<MemoryTracker>();
        root.AddComponent<GUIConsole>();
        root.AddComponent<ConsoleCommand>();
        root.AddComponent<Versions>();
        root.AddComponent<UI_BeforeLoadBundle>();
        root.AddComponent<WebProcessor>();
        root.AddComponent<WebProtocols>();
        root.AddComponent<SFManager>();
        root.AddComponent<PluginManager>();
        root.AddComponent<IABv3>();
        root.AddComponent<AndroidPlugin>();
        root.AddComponent<GooglePlayPlugin>();
        root.AddComponent<FacebookPlugin>();
        root.AddComponent<MissionCore>();
        root.AddComponent<MissionManager>();
        // The popups' prefab: the popups the host does not build are found in it by name.
        GlobalUI globalUI = UnityEngine.Object.Instantiate(Resources.Load<GlobalUI>("UI/GlobalUI"), root.transform);
        Popups.Build(globalUI.transform);
        GameObject sound = new GameObject("SoundManager");
        sound.transform.parent = root.transform;
        sound.AddComponent<SoundManager>();
        root.AddComponent<Assets.Scripts.Cores.Scenes.SceneManager>();
        root.SetActive(true);
    }

    /// <summary>
    /// The Begin scene's UI root and camera with the terms popup (its two web views, the content shown
    /// once they have loaded, the consent toast whose fades report to Fn_Alpha) and the notice board.
    /// </summary>
    private static void BuildBootPopups()
    {
        GameObject ui = new GameObject("UI Root");
        ui.AddComponent<UIRoot>();
        GameObject camera = Child("Camera", ui.transform);
        // The UI camera (orthographic, size 1) keeps the 16:9 view on wider screens; the background
        // sprite's height follows the screen's shape.
        camera.AddComponent<Camera>().orthographic = true;
        camera.GetComponent<Camera>().orthographicSize = 1f;
        camera.AddComponent<UICamera>();
        camera.AddComponent<CameraAutoAspect>();
        GameObject background = Child("Background", ui.transform);
        background.SetActive(false);
        SetResolutionUI resolution = background.AddComponent<SetResolutionUI>();
        resolution.sprite = background.AddComponent<UISprite>();
        resolution.fConstWidth = 1280f;
        background.SetActive(true);
        Pop_Terms terms = Child("Pop_Terms", ui.transform).AddComponent<Pop_Terms>();
        terms.ActiveObject = Child("Content", terms.transform);
        terms.WebViews = new[] { WebView("Terms", terms.ActiveObject.transform), WebView("Privacy", terms.ActiveObject.transform) };
        GameObject toast = Child("Pop_TermsPushPop", terms.transform);
        toast.SetActive(false);
        terms.push = toast.AddComponent<Pop_TermsPushPop>();
        terms.push.Text = Child("Text", toast.transform).AddComponent<UILabel>();
        terms.push.alpha = toast.AddComponent<TweenAlpha>();
        terms.push.alpha.onFinished.Add(new EventDelegate(terms.push.Fn_Alpha));
        Pop_NoticeBoard notice = Child("Pop_NoticeBoard", ui.transform).AddComponent<Pop_NoticeBoard>();
        notice.webview = WebView("Notices", notice.transform);
        // The bundle download screen: the confirm box with the size, then the gauge with its percent and a tip.
        GameObject downloadObject = Child("DownloadUI", ui.transform);
        downloadObject.SetActive(false);
        DownloadUI download = downloadObject.AddComponent<DownloadUI>();
        download.objConfirm = Child("Confirm", downloadObject.transform);
        download.uiTotalMB = Child("TotalMB", download.objConfirm.transform).AddComponent<UILabel>();
        download.objGage = Child("Gage", downloadObject.transform);
        download.uiDownGage = Child("Bar", download.objGage.transform).AddComponent<UISprite>();
        download.uiPercent = Child("Percent", download.objGage.transform).AddComponent<UILabel>();
        download.uiTip = Child("Tip", download.objGage.transform).AddComponent<UILabel>();
        downloadObject.SetActive(true);
    }

    private static UIWebView WebView(string name, Transform parent)
    {
        UIWebView view = Child(name, parent).AddComponent<UIWebView>();
        view.widget = view.gameObject.AddComponent<UIWidget>();
        return view;
    }

    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    private static void GiveScript(string path, GameObject prefab)
    {
        Type script = typeof(GameEngine).Assembly.GetTypes()
            .FirstOrDefault(t => t.Name == prefab.name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
        if (script != null)
            prefab.AddComponent(script);
        if (script == typeof(LobbyUI))
            Pages.Build(prefab.transform);
        Map.GivePrefab(path, prefab);
        Popups.GivePrefab(path, prefab);
        // A sound prefab is an audio source with its clip.
        if (path.StartsWith("Loads/Sounds/"))
            prefab.AddComponent<AudioSource>().clip = AudioClip.Create(prefab.name, 44100, 1, 44100, false);
    }
}
