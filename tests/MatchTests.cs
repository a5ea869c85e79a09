using System;
using Assets.Scripts.Cores;
using UnityEngine;
using Xunit;

public class MatchTests : IDisposable
{
    public MatchTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
    }

    [Fact]
    public void ExploreMatch()
    {
        var w = new System.IO.StreamWriter("/tmp/mx/log.txt") { AutoFlush = true };
        var old = System.Console.Out; var olderr = System.Console.Error;
        System.Console.SetOut(w); System.Console.SetError(w);
        BootTests.Web.NewUserTutorialIndex = 99999;
        try
        {
            BootTests.StartGame();
            BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene, 40);
            for (int i = 0; i < 30; i++) PlayerLoop.RunFrame(1f / 30f);
            System.Console.WriteLine("=== START TRAINING");
            LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, 0); PlayerLoop.RunFrame(1f/30f); MultiPvP.instance.TrainingBtn();
            for (int i = 0; i < 300; i++) { PlayerLoop.RunFrame(1f / 30f); System.Threading.Thread.Sleep(1); }
            var reg = Core.Singleton.Get<GameRegistry>();
            var lig = UnityEngine.Object.FindObjectOfType<LoadingInGame>();
            System.Console.WriteLine("=== process " + Core.Process.Enable + " myplayer " + reg.MyPlayer + " mychar " + reg.MyCharacter + " loading " + (lig == null ? "gone" : typeof(LoadingInGame).GetField("_state", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(lig).ToString()) + " mode " + ((Assets.Scripts.Scenes.InGameScene)Core.ScenePresenter).GameMode);
            var gi = GameEngine.instance.currentGameinfo;
            System.Console.WriteLine("=== pos " + reg.MyCharacter.position + " hp " + reg.MyCharacter.fHealth_s + " weapon " + reg.MyCharacter.currentWeapon + " cam " + gi.currentGameCamera + " started " + ((Assets.Scripts.Scenes.InGameScene)Core.ScenePresenter).GameMode.IsGameStart);
            System.Console.WriteLine("=== EXIT");
            GameUI.instance.PauseBtnClick();
            GameUI.instance.OnClick_PopupMenuExit();
            for (int i = 0; i < 200; i++) { PlayerLoop.RunFrame(1f / 30f); System.Threading.Thread.Sleep(1); }
            System.Console.WriteLine("=== scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " presenter " + Core.ScenePresenter);
        }
        finally
        {
            BootTests.Web.NewUserTutorialIndex = 0;
            System.Console.SetOut(old); System.Console.SetError(olderr);
            w.Close();
        }
    }
}
