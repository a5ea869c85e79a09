/*
 * Tests run against a stepped player loop that is reset before and after each test, so no objects
 * or frames carry over between tests. They check that popups stack and closing one returns to the
 * one below, and that a queued lobby page change applies only on the next frame.
 */
using UnityEngine;
using Xunit;

public class UiTests : System.IDisposable
{
    /// <summary>
    /// One frame at 30 frames per second, passed to each RunFrame step.
    /// </summary>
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
    public void MessagePopupShowsItsTextOnTopAndClosesBackToThePreviousOne()
    {
        GlobalUI ui = new GameObject("GlobalUI").AddComponent<GlobalUI>();
        // A frame runs first so the component's startup work is done before use.
        PlayerLoop.RunFrame(Frame);

        ui.PopUpClick(EPopUpMenu.POP_Mail);
        PopUpPage mail = ui.currentPopUpPage;
        // The test expects "NN" in the message argument to be shown as a line break.
        ui.PopUpClick(EPopUpMenu.POP_Message, "HiNNThere");
        PopMessage message = Assert.IsType<PopMessage>(ui.currentPopUpPage);
        Assert.Equal("Hi\nThere", message.uiMsg.text);
        Assert.True(ui.IsShow(EPopUpMenu.POP_Message));

        ui.PopUpClose();
        Assert.Same(mail, ui.currentPopUpPage);
        // Closes every stacked popup at once, and the check below expects them deactivated, not
        // just unstacked.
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
        // The queued page takes effect only once this frame has run.
        PlayerLoop.RunFrame(Frame);
        Assert.Equal(ELobbyPage.Mission, lobby.GetCurrentPage());

        // Returns to the page shown before the queued change.
        lobby.ChangePrevPage();
        Assert.Equal(ELobbyPage.MainLobby, lobby.GetCurrentPage());
    }
}
