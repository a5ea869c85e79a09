using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Scenes;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's own play in a bot match: the fire button, a weapon's projectile, a skill from its
/// button and the paid revive.
/// </summary>
public class PlayerMatchTests : IDisposable
{
    private const float Frame = 1f / 30f;

    public PlayerMatchTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        BootTests.Web.NewUserTutorialIndex = 0;
    }

    private static GameRegistry Registry
    {
        get { return Core.Singleton.Get<GameRegistry>(); }
    }

    // Signs in to the lobby, starts a bot match and waits until the player and the last bot stand
    // at their cover, then pauses the bots; returns that bot.
    private static CharacterHuman StartBotMatch()
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby, 40);
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, 0);
        PlayerLoop.RunFrame(Frame);
        MultiPvP.instance.Individual_AIBtn();
        BootTests.RunUntil(() => Core.ScenePresenter is InGameScene && Registry.MyCharacter != null && Registry.BattleRoom.Players.Count == 10, 40);
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        CharacterHuman bot = (CharacterHuman)Registry.BattleRoom.Players.FindLast(p => p.IsAI).GameCharacter;
        BootTests.RunUntil(() => bot.eMovingState == EMovingState.CoverMove && me.eMovingState == EMovingState.CoverMove);
        // The bots stop; the player keeps its input (pausing all AI would lock it too).
        Registry.BattleRoom.Players.FindAll(p => p.IsAI).ForEach(p => p.GameCharacter.Controller.Pause = true);
        return bot;
    }

    private static void Press(Component button, bool pressed)
    {
        button.SendMessage("OnPress", pressed);
    }

    [Fact]
    public void HeldFireButtonShootsTheBotInTheAimAndReleaseStops()
    {
        CharacterHuman bot = StartBotMatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        me.RotateViewLookAt(bot.transform.Find("Bip01 Spine").GetComponent<Collider>().bounds.center, true, false);

        Press(GameUI.instance.controller.btnFire, true);
        BootTests.RunUntil(() => bot.fHealth_s < 160f);
        Assert.True(me.currentWeapon.iRemainAmmun < me.currentWeapon.iAmmunRound);

        Press(GameUI.instance.controller.btnFire, false);
        BootTests.RunUntil(() => me.eActionState == EActionState.Idle);
        float health = bot.fHealth_s;
        PlayerLoop.RunFrames(10, Frame);
        Assert.Equal(health, (float)bot.fHealth_s);
    }

    // The bot shoots the player's head until the player dies.
    private static CharacterHuman KillMe(CharacterHuman bot)
    {
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        Vector3 head = me.transform.Find("Bip01 Head").GetComponent<Collider>().bounds.center;
        while (!me.IsDead())
            bot.currentWeapon.InstantFire(head + me.forward, head);
        return me;
    }

    [Fact]
    public void ReviveButtonBuysTheReviveItemWithJewelsAndRevivesAtOnce()
    {
        CharacterHuman me = KillMe(StartBotMatch());
        GameServer.Web.WebUser account = BootTests.Web.FindUser(Registry.User.USN);
        // The jewels as a lobby refresh would have brought them.
        account.Jewel = 150;
        Registry.User.JEWEL = 150;
        float deadAt = Time.time;

        GameUI.instance.OnClick_Resurrect();
        BootTests.RunUntil(() => !me.IsDead());

        Assert.True(Time.time - deadAt < 4f);
        Assert.Equal(50, account.Jewel);
        Assert.Equal(50L, (long)Registry.User.JEWEL);
    }

    [Fact]
    public void ReviveWithoutEnoughJewelsIsRefusedAndThePlayerWaitsForTheTimer()
    {
        CharacterHuman me = KillMe(StartBotMatch());
        GameServer.Web.WebUser account = BootTests.Web.FindUser(Registry.User.USN);
        account.Jewel = 99;
        float deadAt = Time.time;

        GameUI.instance.OnClick_Resurrect();
        BootTests.RunUntil(() => !me.IsDead());

        Assert.InRange(Time.time - deadAt, 4.9f, 5.5f);
        Assert.Equal(99, account.Jewel);
    }
}
