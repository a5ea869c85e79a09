/*
 * Plays matches started from the lobby's PvP page and checks the in-game state they produce. It
 * covers spawns and the camera target, direct shots and grenade splash, kills and respawns, bots'
 * fire, and the result reaching the web double. Each test signs in and presses one page button
 * through StartMatch, then steps frames with BootTests.RunUntil until a condition holds. Bot tests
 * call Util.PauseAllAI so that only the test's own shots change anyone's health. Dispose runs
 * before and after each test to reset the player loop, the core and the tutorial index.
 */
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.InGame.Mode;
using Assets.Scripts.Scenes;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;
using Xunit;

/// <summary>
/// Matches started from the lobby's PvP page (training and bots on this device, deathmatch through
/// the game server): the map the host builds, the players' characters, shots, splash, kills,
/// death and return, the result sent to the web server and the way back to the lobby.
/// </summary>
public class MatchTests : IDisposable
{
    private const float Frame = 1f / 30f;

    public MatchTests()
    {
        // Cleans up before the test as well, since xUnit makes a new instance per test and static
        // state from an earlier test would still be there.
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

    private static InGameScene Scene
    {
        get { return Core.ScenePresenter as InGameScene; }
    }

    // Signs in to the lobby and presses a match button of the PvP page; returns once the match runs.
    private static void StartMatch(Action<MultiPvP> button)
    {
        // Skips the tutorial, so sign-in lands in the lobby.
        BootTests.Web.NewUserTutorialIndex = 99999;
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby, 40);
        // Page argument 0 opens the PvP page without a mode selected; one frame later its buttons
        // can be pressed.
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiPVP, 0);
        PlayerLoop.RunFrame(Frame);
        // The caller chooses the button; for a server match it also sets the mode first.
        button(MultiPvP.instance);
        BootTests.RunUntil(() => Scene != null && Scene.GameMode != null && Scene.GameMode.IsGameStart, 40);
    }

    private static Vector3 Bone(GameActor actor, string name)
    {
        // The centre of the named child collider's bounds, so a shot aimed there hits that bone's
        // hit box.
        return actor.transform.Find(name).GetComponent<Collider>().bounds.center;
    }

    [Fact]
    public void TrainingSpawnsThePlayerAtItsStartAndThePauseMenuExitLeadsBackToTheLobby()
    {
        StartMatch(page => page.TrainingBtn());

        Assert.IsType<TrainingMode>(Scene.GameMode);
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        // A training character starts with 1000 health.
        Assert.Equal(1000f, (float)me.fHealth_s);
        Assert.Same(me, me.currentWeapon.OwnerActor);
        Assert.Same(me.transform, GameEngine.instance.currentGameinfo.currentGameCamera.trViewTarget);
        // The start leads the player to its cover point.
        BootTests.RunUntil(() => me.waypointCurrent != null);
        // Once a current waypoint is set, the character already stands on it.
        Assert.Equal(me.waypointCurrent.position, me.position);

        GameUI.instance.PauseBtnClick();
        GameUI.instance.OnClick_PopupMenuExit();
        BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene);
        // Leaving clears both the battle room and the engine's game info.
        Assert.Null(Registry.BattleRoom);
        Assert.Null(GameEngine.instance.currentGameinfo);
    }

    [Fact]
    public void ATrainingTargetHurtByTheRiflesRoundAndDestroyedCountsInTheClearPopup()
    {
        StartMatch(page => page.TrainingBtn());
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        // Once the player has taken its cover the range's spawners bring their targets.
        CharacterHuman target = null;
        // Polls until a human character other than the player exists; the assignment inside the
        // lambda keeps it for later.
        BootTests.RunUntil(() => (target = (CharacterHuman)Array.Find(UnityEngine.Object.FindObjectsOfType<CharacterHuman>(), c => c != me)) != null);
        BootTests.RunUntil(() => target.eMovingState == EMovingState.CoverMove);

        // Called here and again after the kill; the second call brings the clear popup checked at
        // the end.
        GameUI.instance.StartTrainingMode();
        GameUI.instance.uiChangeWeapon.SendMessage("OnPress", true);
        BootTests.RunUntil(() => me.eActionState == EActionState.ChangeWeapon);
        GameUI.instance.uiChangeWeapon.SendMessage("OnPress", false);
        BootTests.RunUntil(() => me.eActionState == EActionState.Idle);
        Vector3 head = Bone(target, "Bip01 Head");
        me.RotateViewLookAt(head, true, false);
        GameUI.instance.controller.btnFire.SendMessage("OnPress", true);
        // Ten frames of held fire, a third of a second of game time.
        PlayerLoop.RunFrames(10, Frame);
        GameUI.instance.controller.btnFire.SendMessage("OnPress", false);
        // Below 500 shows the round from the held fire hurt the target.
        BootTests.RunUntil(() => target.fHealth_s < 500f);
        // InstantFire lands at once without stepping frames, so the loop stops on the shot that
        // kills.
        while (!target.IsDead())
            me.currentWeapon.InstantFire(head + target.forward, head);
        GameUI.instance.StartTrainingMode();

        Assert.Contains("with 1 targets destroyed", Core.Presenter.Get<UI_BeforeLoadBundle>().Popups[0].Message);
    }

    [Fact]
    public void BotMatchSpawnsNineBotsThatGoToTheirCover()
    {
        StartMatch(page => page.Individual_AIBtn());

        Assert.IsType<Versus1on1Mode>(Scene.GameMode);
        // The player and nine bots.
        Assert.Equal(10, Registry.BattleRoom.Players.Count);
        foreach (Player bot in Registry.BattleRoom.Players.FindAll(p => p.IsAI))
        {
            Assert.IsType<MercenaryAIController>(bot.GameCharacter.Controller);
            // Every bot starts with 160 health.
            Assert.Equal(160f, (float)bot.GameCharacter.fHealth_s);
        }
        BootTests.RunUntil(() => Registry.BattleRoom.Players.TrueForAll(p => p.GameCharacter.waypointCurrent != null));
    }

    [Fact]
    public void ShotsHurtHeadsMoreThanBodiesAndAKilledBotCountsAndComesBack()
    {
        StartMatch(page => page.Individual_AIBtn());
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        // The first bot shares the player's seat and start; the last stands apart. Characters are
        // not hurt before they reach their first cover.
        CharacterHuman bot = (CharacterHuman)Registry.BattleRoom.Players.FindLast(p => p.IsAI).GameCharacter;
        BootTests.RunUntil(() => bot.eMovingState == EMovingState.CoverMove);
        // With the bots stopped, their own fire can't change health between the measurements
        // below.
        Util.PauseAllAI();

        float health = bot.fHealth_s;
        Vector3 body = Bone(bot, "Bip01 Spine");
        // Fired from one unit in front of the spine toward it, so the ray meets the body box.
        me.currentWeapon.InstantFire(body + bot.forward, body);
        float bodyDamage = health - bot.fHealth_s;
        Vector3 head = Bone(bot, "Bip01 Head");
        me.currentWeapon.InstantFire(head + bot.forward, head);
        // The total loss minus the body shot's share leaves the head shot's share.
        float headDamage = health - bodyDamage - bot.fHealth_s;
        Assert.True(bodyDamage > 0f);
        // Head damage must be twice body damage to three decimals, e.g. 20 body gives 40 head.
        Assert.Equal(2f * bodyDamage, headDamage, 3);
        // Every other player of an individual match is an enemy, though the bots share a team id.
        float hurt = bot.fHealth_s;
        // Fired by the first bot, which shares a team id with this one; taking the same head
        // damage shows it is treated as an enemy.
        Registry.BattleRoom.Players.Find(p => p.IsAI).GameCharacter.currentWeapon.InstantFire(head + bot.forward, head);
        Assert.Equal(hurt - headDamage, bot.fHealth_s, 3);

        while (!bot.IsDead())
            me.currentWeapon.InstantFire(head + bot.forward, head);
        Assert.Equal(1, (int)me.kill);
        // Coming back with the full 160 shows a respawn, not healing.
        BootTests.RunUntil(() => !bot.IsDead());
        Assert.Equal(160f, (float)bot.fHealth_s);
    }

    [Fact]
    public void GrenadeSplashHurtsNearerCharactersMoreAndSparesThoseOutOfRange()
    {
        StartMatch(page => page.Individual_AIBtn());
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        Player[] bots = Registry.BattleRoom.Players.FindAll(p => p.IsAI).ToArray();
        BootTests.RunUntil(() => Array.TrueForAll(bots, p => p.GameCharacter.eMovingState == EMovingState.CoverMove));
        Util.PauseAllAI();
        // Bots 1, 2 and 8 stand 4 m apart on one row; the blast is 1 m from bot 1.
        CharacterHuman near = (CharacterHuman)bots[1].GameCharacter;
        CharacterHuman farther = (CharacterHuman)bots[2].GameCharacter;
        CharacterHuman outside = (CharacterHuman)bots[8].GameCharacter;
        // Loaded from Resources and given one frame to start up before its fields are set.
        Projectile grenade = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Loads/Skills/Projectiles/Proj_Round")).GetComponent<Projectile>();
        PlayerLoop.RunFrame(Frame);
        grenade.OwnerActor = me.currentWeapon;
        grenade.SetTeam(me.teamInfo);
        grenade.SetDamageInfo(me.currentWeapon.currentDamageInfo);
        grenade.eProjectileType = EProjectileType.Grenade;
        grenade.splashDamageEnable = true;
        grenade.fRange = 5f;
        // Full damage at 0 and none at 1 on the curve, falling in a straight line between.
        grenade.splashDamageCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);

        // One metre across and one up from bot 1, so bot 1 is nearest, bot 2 is about 4 m further
        // along the row, and bot 8 is out of the 5 m range.
        grenade.ProjectileDamage(near.position + new Vector3(1f, 1f, 0f), Vector3.up, null, false);

        // The bots were untouched, so each one's damage is its drop from 160.
        float nearDamage = 160f - near.fHealth_s;
        float fartherDamage = 160f - farther.fHealth_s;
        Assert.True(fartherDamage > 0f);
        Assert.True(nearDamage > fartherDamage);
        Assert.Equal(160f, (float)outside.fHealth_s);
    }

    [Fact]
    public void ServerMatchEndsWhenItsClockRunsOutAndItsResultReachesTheWebServer()
    {
        // A two-second clock, put back to 300 even if the start fails, so later tests get
        // full-length matches.
        BootTests.Lobby.GamePlayTime = 2;
        try
        {
            StartMatch(page =>
            {
                // Setting the mode before OnGameStart makes the page start a deathmatch through
                // the game server.
                Registry.SetGameMode(jalvoLiaMode.Normal_Individual_DeathMatch_Mode);
                page.OnGameStart();
            });
        }
        finally
        {
            BootTests.Lobby.GamePlayTime = 300;
        }
        GameServer.Web.WebUser account = BootTests.Web.FindUser(Registry.User.USN);
        // Gold before the result, so the check below shows the reward was added exactly once.
        int gold = account.Gold;

        // The clock's end asks the game server for the game end, whose result the web server records.
        BootTests.RunUntil(() => account.SavedGames.Count == 1 && Core.Presenter.Get<SFManager>().InGameRewardData.exp > 0);
        // The first field of the saved game is the character's item code.
        Assert.Equal(Registry.MyPlayer.CharInven.itemcode, account.SavedGames[0][0]);
        Assert.Equal(gold + Core.Presenter.Get<SFManager>().InGameRewardData.gold, account.Gold);

        GameUI.instance.ExitBtnClick();
        BootTests.RunUntil(() => Core.ScenePresenter is LobbyScene);
    }

    [Fact]
    public void BotsFireAtTheEnemyTheyFaceAndHurtIt()
    {
        StartMatch(page => page.Individual_AIBtn());
        Player[] bots = Registry.BattleRoom.Players.FindAll(p => p.IsAI).ToArray();

        // A bot's attack presses the fire input its controller feeds to the character.
        BootTests.RunUntil(() => Array.Exists(bots, p =>
        {
            // A bot counts once its target is hurt below 160 and its own magazine is no longer
            // full, so it has fired.
            GameCharacter target = ((MercenaryAIController)p.GameCharacter.Controller).targetChar;
            return target != null && target.fHealth_s < 160f && p.GameCharacter.currentWeapon.iRemainAmmun < p.GameCharacter.currentWeapon.iAmmunRound;
        }));
    }

    [Fact]
    public void KilledPlayerWatchesItsKillerAndComesBackAfterFiveSeconds()
    {
        StartMatch(page => page.Individual_AIBtn());
        CharacterHuman me = (CharacterHuman)Registry.MyCharacter;
        CharacterHuman bot = (CharacterHuman)Registry.BattleRoom.Players.FindLast(p => p.IsAI).GameCharacter;
        BootTests.RunUntil(() => bot.eMovingState == EMovingState.CoverMove && me.eMovingState == EMovingState.CoverMove);
        Util.PauseAllAI();

        Vector3 head = Bone(me, "Bip01 Head");
        while (!me.IsDead())
            bot.currentWeapon.InstantFire(head + me.forward, head);
        Assert.Equal(1, (int)bot.kill);
        // While the player is dead, the camera follows its killer.
        Assert.Same(bot, SpectatingHelper.GetCameraTarget());

        float deadAt = Time.time;
        BootTests.RunUntil(() => !me.IsDead());
        // About five seconds after death; the range allows for frame steps.
        Assert.InRange(Time.time - deadAt, 4.9f, 5.5f);
        // In a bot match the player comes back with 500 health.
        Assert.Equal(500f, (float)me.fHealth_s);
        Assert.False(SpectatingHelper.IsSpectating);
    }
}
