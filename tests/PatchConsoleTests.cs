using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using UnityEngine;
using Xunit;

/// <summary>
/// The device build's patching of the asset bundles from the patch address, and the debug console.
/// </summary>
public class PatchConsoleTests : IDisposable
{
    private readonly BootTests _boot = new BootTests();

    public void Dispose()
    {
        _boot.Dispose();
        Scenes.Device = false;
        Caching.ClearCache();
    }

    // Boots a new guest into the lobby on the device build's values; the player agrees to the download.
    private static void BootToLobbyOnDevice()
    {
        Scenes.Device = true;
        BootTests.Web.NewUserTutorialIndex = 99999;
        BootTests.NewGuest();
        BootTests.StartGame();
    }

    [Fact]
    public void FirstDeviceBootDownloadsTheBundlesOnAgreeingAndTheNextFindsThemCached()
    {
        Caching.ClearCache();
        BootToLobbyOnDevice();
        DownloadUI download = null;
        BootTests.RunUntil(() => (download = DownloadUI.instance) != null && download.objConfirm.activeSelf);
        ResourceManager resources = Core.Presenter.Get<ResourceManager>();
        Assert.Equal(resources.DownloadSize / 1024 / 1024 + " MB", download.uiTotalMB.text);
        int before = BootTests.Web.PatchDownloads;
        PlayerLoop.RunFrames(30, 1f / 30f);
        Assert.Equal(before, BootTests.Web.PatchDownloads);

        download.OKBtnClick();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        Assert.Equal(LoadControlFile.BundleVersions.Count, BootTests.Web.PatchDownloads - before);
        Assert.NotNull(resources.BundleManager.GetAssetBundle("Lobby").AssetBundle);

        // The second boot finds every bundle in the cache and loads the lobby from it.
        Core.Presenter.Get<PluginManager>().RestartGame();
        BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene && LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        Assert.Equal(0, Core.Presenter.Get<ResourceManager>().DownloadSize);
        Assert.Equal(LoadControlFile.BundleVersions.Count, BootTests.Web.PatchDownloads - before);
        Assert.NotNull(Core.Presenter.Get<ResourceManager>().BundleManager.GetAssetBundle("Lobby").AssetBundle);
    }

    [Fact]
    public void RefusingTheDownloadQuitsWithoutDownloading()
    {
        Caching.ClearCache();
        BootToLobbyOnDevice();
        DownloadUI download = null;
        BootTests.RunUntil(() => (download = DownloadUI.instance) != null && download.objConfirm.activeSelf);
        int before = BootTests.Web.PatchDownloads;

        download.DenyBtnClcik();
        Assert.True(PlayerLoop.QuitRequested);
        Assert.Equal(before, BootTests.Web.PatchDownloads);
    }

    // The host's key held for one frame, or text typed in one frame.
    private static void Press(KeyCode key)
    {
        Input.SetKey(key);
        PlayerLoop.RunFrame(1f / 30f);
        Input.SetKey(KeyCode.None);
    }

    private static void Type(string text)
    {
        GUI.SetTyped(text);
        PlayerLoop.RunFrame(1f / 30f);
        GUI.SetTyped(string.Empty);
    }

    [Fact]
    public void ConsoleBoxOpensOnItsKeyAndItsCommandsToggleTheOverlayAndMemoryTracker()
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        BootTests.NewGuest();
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);

        // Text the box does not know is dropped; the box closes on Enter all the same.
        Press(KeyCode.BackQuote);
        Type("cmd.x");
        Press(KeyCode.Return);
        Type("cmd.c");
        Press(KeyCode.Return);
        Assert.False(Console.GUI.Enable);
        Assert.False(Console.Memory.Enable);

        Press(KeyCode.BackQuote);
        Type("cmd.c");
        Press(KeyCode.Return);
        Press(KeyCode.BackQuote);
        Type("cmd.mt");
        Press(KeyCode.Return);
        Assert.True(Console.GUI.Enable);
        Assert.True(Console.Memory.Enable);
    }
}
