using System;
using System.IO;
using System.Text;
using Assets.Scripts.Cores;
using UnityEngine;
using Xunit;

public class LobbyNetTests : IDisposable
{
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";

    public LobbyNetTests()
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
    public void Scratch()
    {
        if (Environment.GetEnvironmentVariable("LN_SCRATCH") == null)
            return;
        BootTests.Web.NewUserTutorialIndex = 99999;
        File.WriteAllBytes(GuestFile, Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby, 40);
        BootTests.RunUntil(() => LobbyScene.IsLobbyServerConnected, 20);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
        PopChat chat = PopChat.instance;
        chat.uiInput.value = "hello all";
        chat.SendBtnClick();
        BootTests.RunUntil(() => chat.objGrid[0].GetComponentsInChildren<ChatItem>().Length > 0, 5);
        System.Console.WriteLine("LINE: " + chat.objGrid[0].GetComponentInChildren<ChatItem>().uiId.text + " / " + chat.objGrid[0].GetComponentInChildren<ChatItem>().uiText.text);
    }
}
