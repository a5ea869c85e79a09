using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Scenes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ProbeBots : IDisposable
{
    private readonly ITestOutputHelper _out;
    public ProbeBots(ITestOutputHelper o) { _out = o; Dispose(); }
    public void Dispose() { PlayerLoop.Reset(); Core.Destroy(); BootTests.Web.NewUserTutorialIndex = 0; }

    [Fact]
    public void Probe()
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby, 40);
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, 0);
        PlayerLoop.RunFrame(1f / 30f);
        MultiPvP.instance.Individual_AIBtn();
        var reg = Core.Singleton.Get<GameRegistry>();
        BootTests.RunUntil(() => Core.ScenePresenter is InGameScene s && s.GameMode != null && s.GameMode.IsGameStart, 40);
        var bots = reg.BattleRoom.Players.FindAll(p => p.IsAI);
        foreach (var p in reg.BattleRoom.Players) ((CharacterHuman)p.GameCharacter).eActionState = EActionState.Idle;
        bool occ = false, fire = false, tgt = false;
        for (int f = 0; f < 30 * 20; f++)
        {
            PlayerLoop.RunFrame(1f / 30f);
            foreach (var p in bots)
            {
                var c = (CharacterHuman)p.GameCharacter;
                var ai = (MercenaryAIController)c.Controller;
                if (ai.targetChar != null && !tgt) { tgt = true; _out.WriteLine("target f=" + f); }
                if (ai.commandStateInfo[2].bStateOccur && !occ) { occ = true; _out.WriteLine("attack occ f=" + f + " dur=" + ai.commandStateInfo[2].durationTime + " idx=" + ai.currentStateIndex); }
                if (c.eActionState == EActionState.Fire && !fire) { fire = true; _out.WriteLine("fire f=" + f); }
            }
        }
        foreach (var p in reg.BattleRoom.Players) _out.WriteLine(p.GameCharacter.name + " hp=" + (float)p.GameCharacter.fHealth_s + " st=" + ((CharacterHuman)p.GameCharacter).eActionState);
        var b0 = (CharacterHuman)bots[0].GameCharacter; var a0 = (MercenaryAIController)b0.Controller;
        _out.WriteLine("gi=" + (b0.GameInput == null ? "null" : b0.GameInput.Inputs[1].strFsmCommand) + " lock=" + b0.bLockInput + " dis=" + b0.bDisableFireInput);
    }
}
