using System;
using System.Diagnostics;
using Assets.Scripts.Cores;
using GameServer;
using GameServer.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot from the Begin scene, with the server stand-ins on this machine and the game's web
/// address pointed at them, as the start command does.
/// </summary>
public class BootTests : IDisposable
{
    internal static readonly LobbyServer Lobby = new LobbyServer();
    internal static readonly WebServer Web = new WebServer();

    static BootTests()
    {
        Lobby.Start();
        Web.PvpPort = Lobby.Port;
        Web.Start();
        Environment.SetEnvironmentVariable("http_proxy", Web.Url);
    }

    public BootTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
    }

    internal static void RunUntil(Func<bool> done, int seconds = 20)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
            PlayerLoop.RunFrame(1f / 30f);
            System.Threading.Thread.Sleep(1);
        }
    }

    internal static void StartGame()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Begin");
    }

    [Fact]
    public void BootSignsInLoadsTheLobbyDataAndLeavesTheBeginScene()
    {
        StartGame();
        GameObject beginOnly = new GameObject("BeginOnly");
        RunUntil(() => Core.ScenePresenter != null);
        Assert.IsType<BeginScene>(Core.ScenePresenter);

        RunUntil(() => Core.ScenePresenter is TutorialScene);

        Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
        Assert.True(user.USN > 0);
        Assert.NotEmpty(user.WeaponInvenData);
        Assert.True(beginOnly == null);
        Assert.NotNull(GameObject.Find("GameEngine"));
        Assert.True(Core.Process.Enable);
    }
}
