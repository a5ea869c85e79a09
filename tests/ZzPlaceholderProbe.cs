using System;
using System.IO;
using System.Text;
using Assets.Scripts.Cores;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzPlaceholderProbe : IDisposable
{
    private readonly ITestOutputHelper _out;
    public ZzPlaceholderProbe(ITestOutputHelper o) { _out = o; PlayerLoop.Reset(); Core.Destroy(); }
    public void Dispose() { PlayerLoop.Reset(); Core.Destroy(); BootTests.Web.NewUserTutorialIndex = 0; }

    [Fact]
    public void Probe()
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        File.WriteAllBytes(Application.persistentDataPath + "/GuestAccountInfo", Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        StringBuilder log = new StringBuilder();
        Application.RegisterLogCallback((c, s, t) => { if (t == LogType.Exception || t == LogType.Error) log.AppendLine("   LOG " + c + " " + s.Replace("\n", " | ").Substring(0, Math.Min(400, s.Length))); });
        foreach (ELobbyPage p in Enum.GetValues(typeof(ELobbyPage)))
        {
            if (p == ELobbyPage.None) continue;
            log.AppendLine("PAGE " + p);
            try { LobbyUI.instance.ChangeTargetPage(p, 0); PlayerLoop.RunFrame(1f / 30f); PlayerLoop.RunFrame(1f / 30f); }
            catch (Exception e) { log.AppendLine("   EXC " + e.GetType().Name + " " + e.StackTrace.Split('\n')[0]); }
        }
        foreach (EPopUpMenu m in Enum.GetValues(typeof(EPopUpMenu)))
        {
            if (!m.ToString().StartsWith("PopClan")) continue;
            log.AppendLine("POP " + m);
            try { GlobalUI.instance.PopUpClick(m); PlayerLoop.RunFrame(1f / 30f); GlobalUI.instance.AllClosePopup(); PlayerLoop.RunFrame(1f / 30f); }
            catch (Exception e) { log.AppendLine("   EXC " + e.GetType().Name + " " + e.StackTrace.Split('\n')[0]); }
        }
        _out.WriteLine(log.ToString());
    }
}
