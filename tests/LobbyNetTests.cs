using System;
using Assets.Scripts.Cores;
using UnityEngine;
using Xunit;

public class LobbyNetTests : IDisposable
{
    public LobbyNetTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
    }

    [Fact]
    public void Scratch()
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        try
        {
            BootTests.StartGame();
            BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene, 40);
            BootTests.RunUntil(() => LobbyScene.IsLobbyServerConnected, 20);
        }
        finally
        {
            BootTests.Web.NewUserTutorialIndex = 0;
        }
    }
}
