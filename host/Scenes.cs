// The host's part of each scene file: the objects a scene holds when Unity loads it.
using UnityEngine;

public static class Scenes
{
    public static void Build(string scene)
    {
        if (scene == "Begin" && GameObject.Find("GameEngine") == null)
        {
            // The persistent root with the presenters that live for the whole run.
            GameObject root = new GameObject("GameEngine");
            Object.DontDestroyOnLoad(root);
            root.AddComponent<GameFactory>();
        }
    }
}
