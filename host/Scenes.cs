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
        }
        else if (scene == "Lobby")
        {
            // The lobby camera carries the post effect and its option check.
            GameObject camera = new GameObject("PostEffectOptionCheck");
            camera.AddComponent<FxPro>();
            camera.AddComponent<PostEffectOptionCheck>();
        }
        if (scene != "Begin" && scene != "Tutorial" && scene != "Lobby")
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
        root.AddComponent<ResourceManager>();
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
        root.AddComponent<GlobalUI>();
        Popups.Build(root.transform);
        GameObject sound = new GameObject("SoundManager");
        sound.transform.parent = root.transform;
        sound.AddComponent<SoundManager>();
        root.AddComponent<Assets.Scripts.Cores.Scenes.SceneManager>();
        root.SetActive(true);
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
