/*
 * Plays a bot match as the player would and checks the results against the HUD and the web double.
 * Buttons are pressed by sending them OnPress messages, and a swipe is fed through
 * Input.SetTouches. The checks cover ammo, damage, view turn, skills and the paid revive.
 * StartBotMatch signs in a new guest and waits until the player and the last bot stand at their
 * cover. Tests that first change equipment call ToLobby, do so, then call StartBotMatchFromLobby.
 * Dispose resets the player loop, the core and the tutorial index before and after each test.
 */
using System;
using System.Collections.Generic;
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
        // Cleans up before the test as well, since xUnit makes a new instance per test.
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

    // Signs in to the lobby as a new player, starts a bot match and waits until the player and the
    // last bot stand at their cover, then pauses the bots; returns that bot.
    private static CharacterHuman StartBotMatch()
    {
        ToLobby();
        return StartBotMatchFromLobby();
    }

    private static void ToLobby()
    {
        // A fresh guest each time, so items bought or jewels spent in one test don't carry over.
        BootTests.NewGuest();
        // Skips the tutorial, so sign-in lands in the lobby.
        BootTests.Web.NewUserTutorialIndex = 99999;
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby, 40);
    }

    private static CharacterHuman StartBotMatchFromLobby()
    {
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, 0);
        PlayerLoop.RunFrame(Frame);
        MultiPvP.instance.Individual_AIBtn();
        // Ten players means all nine bots have spawned.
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
        // SendMessage calls OnPress on the scripts of the button's game object, as a touch would.
        button.SendMessage("OnPress", pressed);
    }

    [Fact]
    public void HeldFireButtonShootsTheBotInTheAimAndReleaseStops()
    {
        CharacterHuman bot = StartBotMatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        // Aims at the centre of the bot's spine collider, so held fire lands on its body.
        me.RotateViewLookAt(bot.transform.Find("Bip01 Spine").GetComponent<Collider>().bounds.center, true, false);

        Press(GameUI.instance.controller.btnFire, true);
        BootTests.RunUntil(() => bot.fHealth_s < 160f);
        Assert.True(me.currentWeapon.iRemainAmmun < me.currentWeapon.iAmmunRound);

        Press(GameUI.instance.controller.btnFire, false);
        // Back to idle once firing stops after the release.
        BootTests.RunUntil(() => me.eActionState == EActionState.Idle);
        float health = bot.fHealth_s;
        PlayerLoop.RunFrames(10, Frame);
        // Ten more frames without any loss show firing really stopped.
        Assert.Equal(health, (float)bot.fHealth_s);
    }

    [Fact]
    public void AFingerDraggedATenthOfTheScreenTurnsTheViewATenthOfTheSensitivityAndTheAmmoCountShows()
    {
        StartBotMatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        float before = me.rViewRotation.Yaw;
        // A touch at the centre of a 1280 × 720 screen moves 128 px right, a tenth of the width,
        // within one frame.
        Input.SetTouches(new Touch { position = new Vector2(640f, 360f), phase = TouchPhase.Began });
        PlayerLoop.RunFrame(Frame);
        Input.SetTouches(new Touch { position = new Vector2(768f, 360f), deltaPosition = new Vector2(128f, 0f), phase = TouchPhase.Moved });
        PlayerLoop.RunFrame(Frame);
        Input.SetTouches();

        // A 4.5-degree yaw change is a tenth of a sensitivity of 45, checked to one decimal.
        Assert.Equal(4.5f, Mathf.DeltaAngle(before, me.rViewRotation.Yaw), 1);
        Assert.Equal(new[] { "28_0", "28_3", "" }, Array.ConvertAll(GameUI.instance.uiWeaponSlot[0].SlotInfo.uiBulletRemain, digit => digit.spriteName));
    }

    // A bot's round hits the player's body.
    private static void HitMe(CharacterHuman bot)
    {
        // A point on the player's spine collider, shot at from one unit in front of the player.
        Vector3 body = Registry.MyCharacter.transform.Find("Bip01 Spine").GetComponent<Collider>().bounds.center;
        bot.currentWeapon.InstantFire(body + Registry.MyCharacter.forward, body);
    }

    [Fact]
    public void HeldFireButtonSpendsSeveralRoundsASecondThoughAHitLandsJustAfterThePress()
    {
        CharacterHuman bot = StartBotMatch();
        Weapon rifle = Registry.MyCharacter.currentWeapon;

        Press(GameUI.instance.controller.btnFire, true);
        // The hit comes one frame after the press, so the test shows that a hit landing then
        // doesn't stop the held fire.
        PlayerLoop.RunFrame(Frame);
        HitMe(bot);
        PlayerLoop.RunFrames(30, Frame);
        Press(GameUI.instance.controller.btnFire, false);

        // Thirty-one frames is just over one second, in which at least five rounds must be spent.
        Assert.True(rifle.iAmmunRound - rifle.iRemainAmmun >= 5);
    }

    [Fact]
    public void LeavingThroughThePauseMenuAfterABotsHitLogsNoException()
    {
        HitMe(StartBotMatch());
        // The hit turns on the attacker direction mark, so the exit below runs with it showing.
        Assert.True(GameUI.instance.uiAttackerDirMark.mainGO.activeSelf);
        List<string> exceptions = new List<string>();
        // Only exceptions logged from here on are collected, that is, while leaving.
        Application.RegisterLogCallback((text, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(text); });

        GameUI.instance.PauseBtnClick();
        GameUI.instance.OnClick_PopupMenuExit();
        // Button 0 of the popup the exit opens confirms leaving.
        Core.Presenter.Get<UI_BeforeLoadBundle>().ClickButton(0);
        BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene);
        Assert.Empty(exceptions);
    }

    // The bot shoots the player's head until the player dies.
    private static CharacterHuman KillMe(CharacterHuman bot)
    {
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        Vector3 head = me.transform.Find("Bip01 Head").GetComponent<Collider>().bounds.center;
        // Each InstantFire lands at once, so the loop ends on the killing shot.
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

        // Well before the five-second respawn timer.
        Assert.True(Time.time - deadAt < 4f);
        // 150 − 100 = 50, so the revive item costs 100 jewels, taken both on the web double and in
        // the client's user.
        Assert.Equal(50, account.Jewel);
        Assert.Equal(50L, (long)Registry.User.JEWEL);
    }

    [Fact]
    public void ReviveWithoutEnoughJewelsIsRefusedAndThePlayerWaitsForTheTimer()
    {
        CharacterHuman me = KillMe(StartBotMatch());
        GameServer.Web.WebUser account = BootTests.Web.FindUser(Registry.User.USN);
        // 99 is one short of the 100 the revive costs.
        account.Jewel = 99;
        float deadAt = Time.time;

        GameUI.instance.OnClick_Resurrect();
        BootTests.RunUntil(() => !me.IsDead());

        // The player comes back on the timer instead, about five seconds after death.
        Assert.InRange(Time.time - deadAt, 4.9f, 5.5f);
        // A refused purchase leaves the jewels untouched.
        Assert.Equal(99, account.Jewel);
    }

    [Fact]
    public void ReloadButtonRefillsTheMagazineAndTheWeaponButtonSwapsWeaponsThoughHitsLandJustAfterThePresses()
    {
        CharacterHuman bot = StartBotMatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        Weapon first = me.currentWeapon;
        // Three rounds left, so the reload has room to fill.
        first.iRemainAmmun = 3;

        Press(GameUI.instance.controller.objReload.transform, true);
        BootTests.RunUntil(() => me.eActionState == EActionState.Reload);
        // This hit lands during the reload, and the reload must still finish.
        HitMe(bot);
        Press(GameUI.instance.controller.objReload.transform, false);
        BootTests.RunUntil(() => me.eActionState == EActionState.Idle);
        Assert.Equal(first.iAmmunRound, first.iRemainAmmun);

        Press(GameUI.instance.uiChangeWeapon, true);
        BootTests.RunUntil(() => me.eActionState == EActionState.ChangeWeapon);
        // This hit lands during the weapon change, and the change must still finish.
        HitMe(bot);
        Press(GameUI.instance.uiChangeWeapon, false);
        BootTests.RunUntil(() => me.eActionState == EActionState.Idle);
        Assert.NotSame(first, me.currentWeapon);
    }

    [Fact]
    public void ReloadButtonTakesNoMoreRoundsThanTheReserveHolds()
    {
        StartBotMatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        Weapon rifle = me.currentWeapon;
        rifle.iRemainAmmun = 3;
        // Magazine 3 and reserve 2: only 2 rounds can move in, so the result is 5 and 0.
        rifle.iAmmunReserv = 2;

        Press(GameUI.instance.controller.objReload.transform, true);
        BootTests.RunUntil(() => me.eActionState == EActionState.Reload);
        Press(GameUI.instance.controller.objReload.transform, false);
        BootTests.RunUntil(() => me.eActionState == EActionState.Idle);
        Assert.Equal((5, 0), ((int)rifle.iRemainAmmun, (int)rifle.iAmmunReserv));
    }

    [Fact]
    public void MoveButtonTakesThePlayerToTheNextCover()
    {
        StartBotMatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        WayPoint start = me.waypointCurrent;
        // The first direction whose button is enabled; a cover should have at least one.
        int direction = Array.FindIndex(GameUI.instance.controller.btnMove, b => b.isEnabled);
        Assert.True(direction >= 0);

        Press(GameUI.instance.controller.btnMove[direction], true);
        BootTests.RunUntil(() => me.eMovingState == EMovingState.MoveWayPoint);
        Press(GameUI.instance.controller.btnMove[direction], false);
        BootTests.RunUntil(() => me.eMovingState == EMovingState.CoverMove);
        Assert.NotSame(start, me.waypointCurrent);
        // The player ends on the new waypoint, not short of it.
        Assert.Equal(me.waypointCurrent.position, me.position);
        // The weapon in its hand, and the muzzle it fires from, went along.
        Assert.True(Vector3.Distance(me.currentWeapon.GetBulletSpawnPosition(), me.position) < 2f);
    }

    [Fact]
    public void SkillButtonThrowsTheEquippedGrenadeWhichBurstsAmongTheBots()
    {
        // The grenade (a new player holds five) goes into the first skill slot in the lobby.
        ToLobby();
        SFManager sf = Core.Presenter.Get<SFManager>();
        bool saved = false;
        // The grenade goes into slot 0; the callback reports whether the web double saved it.
        sf.StartCoroutine(sf.SaveSkillEquipInfo(0, GLOBAL.ITEMCODE_GRENADE, string.Empty, string.Empty, ok => saved = ok));
        BootTests.RunUntil(() => saved);
        StartBotMatchFromLobby();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        Assert.IsType<dfSkillThrow>(me.skillManager.GetSkillByIndex(0));
        // The nearest bot out of the burst's 5 m from the player.
        BootTests.RunUntil(() => Registry.BattleRoom.Players.TrueForAll(p => p.GameCharacter.eMovingState == EMovingState.CoverMove));
        // Only bots more than 6 m away, beyond the 5 m burst around the player.
        Player[] bots = Registry.BattleRoom.Players.FindAll(p => p.IsAI && Vector3.Distance(p.GameCharacter.position, me.position) > 6f).ToArray();
        Array.Sort(bots, (a, b) => Vector3.Distance(a.GameCharacter.position, me.position).CompareTo(Vector3.Distance(b.GameCharacter.position, me.position)));
        CharacterHuman bot = (CharacterHuman)bots[0].GameCharacter;
        me.RotateViewLookAt(bot.position, true, false);

        // Pressed, the button (the match's own HUD's, not its prefab's) starts the throw; the fire button lets the grenade go.
        Assert.Same(GameUI.instance, GameUI.instance.uiSkillSlot[0].uiSkillBtn.GetComponentInParent<GameUI>());
        Press(GameUI.instance.uiSkillSlot[0].uiSkillBtn, true);
        // Pressing the skill button gives the character a grenade object to throw.
        BootTests.RunUntil(() => me.grenadeObj != null);
        Press(GameUI.instance.uiSkillSlot[0].uiSkillBtn, false);
        Press(GameUI.instance.controller.btnFire, true);
        PlayerLoop.RunFrame(Frame);
        Press(GameUI.instance.controller.btnFire, false);
        BootTests.RunUntil(() => me.grenadeObj.bExploded);

        Assert.True(bot.fHealth_s < 160f);
        // Five held, one thrown.
        Assert.Equal(4, me.skillManager.GetSkillByIndex(0).UsableCount);
    }

    [Fact]
    public void ABoughtReloadBuffFromItsSkillButtonHalvesTheReload()
    {
        // Bought and put into the first slot in the skill popup, whose first row is the buff.
        ToLobby();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SkillSetting);
        // The popup's first SkillItem is the buff; buying it opens the count popup, which confirms
        // the purchase.
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_SkillSetting).GetComponentInChildren<SkillItem>().SkillBuyItemBtnClik();
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_Buy_Count).GetComponent<PopBuyCount>().OnClick_BuyItem();
        BootTests.RunUntil(() => Registry.User.GetItemFromItemcode("FZ020001") != null);
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_SkillSetting).GetComponentInChildren<SkillItem>().SkillItemBtnClik();
        // Equipping is done once the web double holds an entry for slot 0.
        BootTests.RunUntil(() => BootTests.Web.FindUser(Registry.User.USN).SkillEquips.ContainsKey(0));
        GlobalUI.instance.AllClosePopup();
        StartBotMatchFromLobby();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        float reload = me.currentWeapon.reloadSpeed;

        Press(GameUI.instance.uiSkillSlot[0].uiSkillBtn, true);
        PlayerLoop.RunFrame(Frame);
        Press(GameUI.instance.uiSkillSlot[0].uiSkillBtn, false);
        // The buff takes effect as soon as the button is used: the reload time is halved.
        Assert.Equal(reload / 2f, me.currentWeapon.reloadSpeed);
    }

    [Fact]
    public void WeaponWhoseRowNamesAProjectileFiresRoundsThatFlyToTheBot()
    {
        CharacterHuman bot = StartBotMatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        Press(GameUI.instance.uiChangeWeapon, true);
        BootTests.RunUntil(() => me.eActionState == EActionState.ChangeWeapon);
        Press(GameUI.instance.uiChangeWeapon, false);
        BootTests.RunUntil(() => me.eActionState == EActionState.Idle);
        // The weapon button switches to the second gun.
        Assert.Equal(1101, me.currentWeapon.iFactoryIndex);
        me.RotateViewLookAt(bot.transform.Find("Bip01 Spine").GetComponent<Collider>().bounds.center, true, false);

        // A sniper rifle fires on the button's release, not while it is held; its rounds fly before they hit.
        Press(GameUI.instance.controller.btnFire, true);
        PlayerLoop.RunFrames(30, Frame);
        // Thirty frames of holding spend nothing, so the magazine is still full.
        Assert.Equal(me.currentWeapon.iAmmunRound, me.currentWeapon.iRemainAmmun);
        Press(GameUI.instance.controller.btnFire, false);
        BootTests.RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<Projectile>(), p => p.OwnerActor == me));
        // The projectile exists while the bot still has all 160 health, so the round is in flight
        // before it hits.
        Assert.Equal(160f, (float)bot.fHealth_s);
        BootTests.RunUntil(() => bot.fHealth_s < 160f);
    }

    [Fact]
    public void GunSkillButtonUsesTheWeaponsGunSkillOnceHitsFillTheGauge()
    {
        CharacterHuman bot = StartBotMatch();
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        // With an empty gauge, pressing the gun skill does nothing.
        Press(GameUI.instance.uiGunSkillSlot.btn_Normal, true);
        PlayerLoop.RunFrames(5, Frame);
        Assert.False(me.skillManager.IsInSkillState);
        Press(GameUI.instance.uiGunSkillSlot.btn_Normal, false);

        // Each hit the player deals adds to the gauge.
        Vector3 head = bot.transform.Find("Bip01 Head").GetComponent<Collider>().bounds.center;
        me.currentWeapon.InstantFire(head + bot.forward, head);
        // A single head shot already fills part of the gauge.
        Assert.True(me.gunSkillManager.GunSkillGage > 0f);
        // Filled to 1 directly instead of by more hits; the next frame shows the ready mark.
        me.gunSkillManager.SetGunSkillGage(1f);
        PlayerLoop.RunFrame(Frame);
        Assert.True(GameUI.instance.uiGunSkillSlot.skillReady.activeSelf);

        Press(GameUI.instance.uiGunSkillSlot.btn_Normal, true);
        BootTests.RunUntil(() => me.skillManager.IsInSkillState);
        Press(GameUI.instance.uiGunSkillSlot.btn_Normal, false);
        Assert.Equal(201, me.skillManager.currentSkill.iFactoryIndex);
        // Using the gun skill empties the gauge.
        Assert.Equal(0f, (float)me.gunSkillManager.GunSkillGage);
    }

    [Fact]
    public void TutorialMatchGivesThePlayerTheGrenadeItsSceneEquips()
    {
        // The tutorial index is left at zero, so this new guest's start goes into the tutorial
        // match instead of the lobby.
        BootTests.NewGuest();
        BootTests.StartGame();
        BootTests.RunUntil(() => Core.ScenePresenter is InGameScene && Registry.MyCharacter != null, 40);
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;

        dfSkillInfo grenade = me.skillManager.GetSkillByIndex(0);
        Assert.IsType<dfSkillThrow>(grenade);
        // The grenade the tutorial scene equips comes with five uses.
        Assert.Equal(5, grenade.UsableCount);
        Assert.True(GameUI.instance.uiSkillSlot[0].uiSkillBtn.isEnabled);
    }
}
