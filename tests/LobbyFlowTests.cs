using System;
using System.IO;
using Assets.Scripts.Cores;
using GameServer.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot's and the lobby's own flows: naming a new account, the lobby's popups, notices, season
/// and options.
/// </summary>
public class LobbyFlowTests : IDisposable
{
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";

    public LobbyFlowTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        BootTests.Web.NewUserTutorialIndex = 0;
        File.Delete(GuestFile);
    }

    [Fact]
    public void ANewAccountNamesItselfBeforeTheTutorialAndAFilteredNameIsRefused()
    {
        File.WriteAllBytes(GuestFile, System.Text.Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        BootTests.RunUntil(() => GlobalUI.instance != null && GlobalUI.instance.IsShow(EPopUpMenu.POP_Nickname));
        PopNickname popup = PopNickname.instance;
        popup.uiinput.value = "admin7";
        popup.EnterInput();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        WebUser server = BootTests.Web.FindUser(Core.Singleton.Get<GameRegistry>().User.USN);
        Assert.Equal(string.Empty, server.Nick);
        Assert.False(popup.bUserInputted);
        string name = "n" + Guid.NewGuid().ToString("N").Substring(0, 7);
        popup.uiinput.value = name;
        popup.EnterInput();
        BootTests.RunUntil(() => Core.ScenePresenter is TutorialScene);
        Assert.Equal(name, server.Nick);
        Assert.Equal(name, Core.Singleton.Get<GameRegistry>().User.NickName);
    }
}
