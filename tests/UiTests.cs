using UnityEngine;
using Xunit;

public class UiTests : System.IDisposable
{
    private const float Frame = 1f / 30f;

    public UiTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    [Fact]
    public void PopupsOpenOnTopAndCloseBackToThePreviousOne()
    {
        // The scene holds GlobalUI with its popups as children, each tagged with its menu value.
        GameObject root = new GameObject("GlobalUI");
        root.SetActive(false);
        foreach (EPopUpMenu menu in new[] { EPopUpMenu.POP_Message, EPopUpMenu.POP_Mail })
        {
            GameObject popup = new GameObject(menu.ToString());
            popup.transform.parent = root.transform;
            popup.AddComponent<PopUpPage>();
            popup.AddComponent<PopUpEnum>().pop = menu;
            popup.SetActive(false);
        }
        GlobalUI ui = root.AddComponent<GlobalUI>();
        root.SetActive(true);
        PlayerLoop.RunFrame(Frame);

        ui.PopUpClick(EPopUpMenu.POP_Message, "first");
        PopUpPage message = ui.currentPopUpPage;
        Assert.NotNull(message);
        Assert.True(ui.IsShow(EPopUpMenu.POP_Message));

        ui.PopUpClick(EPopUpMenu.POP_Mail);
        Assert.NotSame(message, ui.currentPopUpPage);

        ui.PopUpClose();
        Assert.Same(message, ui.currentPopUpPage);
        ui.AllClosePopup();
        Assert.Null(ui.currentPopUpPage);
        Assert.False(message.gameObject.activeSelf);
    }

    [Fact]
    public void LobbyMovesBetweenPagesAndBack()
    {
        LobbyUI lobby = new GameObject("LobbyUI").AddComponent<LobbyUI>();
        PlayerLoop.RunFrame(Frame);

        lobby.ChangeTargetPage(ELobbyPage.MainLobby, 0);
        lobby.ChangeQueuePage(ELobbyPage.Mission, 0);
        Assert.Equal(ELobbyPage.MainLobby, lobby.GetCurrentPage());
        PlayerLoop.RunFrame(Frame);
        Assert.Equal(ELobbyPage.Mission, lobby.GetCurrentPage());

        lobby.ChangePrevPage();
        Assert.Equal(ELobbyPage.MainLobby, lobby.GetCurrentPage());
    }
}
