/*
 * Tests the game's smaller systems, some on bare components with no boot (GameFactory,
 * ResourceManager, dfSkillManager, GameCheat) and others after EnterLobby boots a new guest into
 * the lobby. Run starts a game coroutine on the WebProtocols presenter wrapped in _Then, which
 * yields the routine to its end and then sets a flag; RunUntil then runs frames until that flag is
 * set. Dispose runs before and after each test. It resets the player loop, destroys Core, restores
 * the fake server's tutorial index and Down flag, and deletes the guest file, the config file and
 * PlayerPrefs, so no test sees another's state.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.User;
using UnityEngine;
using Xunit;

/// <summary>
/// The smaller areas: data rows, pools, web requests, plug-ins, sound, debug cheats and settings.
/// </summary>
public class SystemJobTests : IDisposable
{
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";
    /// <summary>
    /// GameCheat reads this file; an ENABLE_CHEAT line in it turns the chat cheats on.
    /// </summary>
    private static readonly string ConfigFile = Application.persistentDataPath + "/sf_config.txt";

    public SystemJobTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        BootTests.Web.NewUserTutorialIndex = 0;
        BootTests.Web.Down = false;
        File.Delete(GuestFile);
        File.Delete(ConfigFile);
        // Cleared so settings one test saves are not read back by the next.
        PlayerPrefs.DeleteAll();
    }

    private static User EnterLobby()
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        File.WriteAllBytes(GuestFile, Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        return Core.Singleton.Get<GameRegistry>().User;
    }

    private static WebProtocols Web
    {
        // Looked up on every use because Core is destroyed between tests and each boot makes a new
        // presenter.
        get { return Core.Presenter.Get<WebProtocols>(); }
    }

    // Runs a coroutine of the game on the web presenter until it ends.
    private static void Run(IEnumerator routine)
    {
        bool done = false;
        Web.StartCoroutine(_Then(routine, () => done = true));
        BootTests.RunUntil(() => done);
    }

    private static IEnumerator _Then(IEnumerator routine, Action then)
    {
        // Yielding the routine makes the coroutine wait until it has run to its end, so then()
        // runs only after it finishes.
        yield return routine;
        then();
    }

    [Fact]
    public void SkillRowsLoadLikeUnityAndEachCharacterGetsItsOwnCopy()
    {
        GameFactory factory = new GameObject("GameEngine").AddComponent<GameFactory>();
        // Row 101 loads as the dfSkillSprint subtype, with empty animation and effect arrays.
        dfSkillInfo row = factory.GetFactoryItem<dfSkillInfo>(101);
        Assert.IsType<dfSkillSprint>(row);
        Assert.Empty(row.SkillAnimInfo.animArray);
        Assert.Empty(row.EffectInfos);

        dfSkillManager skills = new dfSkillManager();
        // AddSkill stores a deep copy: a new info, a new animation info and a new array, with the
        // same values.
        skills.AddSkill(row, false, 0);
        dfSkillInfo copy = skills.GetSkillByIndex(0);
        Assert.NotSame(row, copy);
        Assert.NotSame(row.SkillAnimInfo, copy.SkillAnimInfo);
        Assert.NotSame(row.SkillAnimInfo.animArray, copy.SkillAnimInfo.animArray);
        Assert.Equal(row.SkillMoveSpeed, copy.SkillMoveSpeed);
    }

    [Fact]
    public void PooledObjectsAreReusedAndCleanupDestroysThem()
    {
        ResourceManager rm = new GameObject("GameEngine").AddComponent<ResourceManager>();
        // Get takes a folder, a name, a category and a type; the prefab keeps the name
        // "Bullet_AR".
        GameObject prefab = rm.Get("Bullets", "Bullet_AR", ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
        Assert.Equal("Bullet_AR", prefab.name);

        rm.RegistGameObjectPool("Bullet_AR", prefab, null, 1, 1);
        // Two spawns give two distinct objects; each is active and placed at the given position.
        GameObject first = rm.Spawn("Bullet_AR", Vector3.one, Quaternion.identity);
        GameObject second = rm.Spawn("Bullet_AR", Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf);
        Assert.Equal(Vector3.one, first.transform.localPosition);

        // Despawn only deactivates the object, and the next Spawn hands back that same object.
        rm.Despawn("Bullet_AR", first);
        Assert.False(first.activeSelf);
        Assert.Same(first, rm.Spawn("Bullet_AR", Vector3.zero, Quaternion.identity));

        rm.Despawn("Bullet_AR", second);
        // CleanupUnused is a coroutine and MoveNext runs its first step. Unity destroys objects at
        // the end of a frame, so a frame runs before the check, and the overloaded == reports a
        // destroyed object as null.
        rm.CleanupUnused().MoveNext();
        PlayerLoop.RunFrame(1f / 30f);
        Assert.True(second == null);
        // After cleanup the pool gives null, and despawning an object it handed out earlier
        // destroys that object as well.
        Assert.Null(rm.Spawn("Bullet_AR", Vector3.zero, Quaternion.identity));
        rm.Despawn("Bullet_AR", first);
        PlayerLoop.RunFrame(1f / 30f);
        Assert.True(first == null);
    }

    [Fact]
    public void RemoteImageReachesItsUiTextureAndIsKeptForTheNextRequest()
    {
        EnterLobby();
        SFManager sf = Core.Presenter.Get<SFManager>();
        UITexture banner = new GameObject("Banner").AddComponent<UITexture>();
        Texture2D loaded = null;
        sf.RequestTexture2D("event", banner, "http://image.example/event.png", (id, texture) => loaded = texture);
        BootTests.RunUntil(() => loaded != null);
        // The callback gets the same texture that is set on the UI texture.
        Assert.Same(loaded, banner.mainTexture);

        UITexture again = new GameObject("Again").AddComponent<UITexture>();
        sf.RequestTexture2D("event", again, "http://image.example/event.png");
        // A second request for a cached id and URL sets the texture at once, without running a
        // frame.
        Assert.Same(loaded, again.mainTexture);

        // A cached id asked for with another url downloads that url.
        Texture2D other = null;
        sf.RequestTexture2D("event", 64, 64, "http://image.example/other.png", (id, texture) => other = texture);
        BootTests.RunUntil(() => other != null);

        // A texture gone before its image arrived leaves its id free for the next request.
        UITexture gone = new GameObject("Gone").AddComponent<UITexture>();
        sf.RequestTexture2D("notice", gone, "http://image.example/notice.png");
        UnityEngine.Object.Destroy(gone.gameObject);
        // Waits until the URL is no longer in progress, then asks again for the same id.
        BootTests.RunUntil(() => !sf.IsProgressRequestTexture2D("http://image.example/notice.png"));
        UITexture shown = new GameObject("Shown").AddComponent<UITexture>();
        sf.RequestTexture2D("notice", shown, "http://image.example/notice.png");
        BootTests.RunUntil(() => shown.mainTexture != null);
    }

    [Fact]
    public void ServerErrorCodeReachesTheCallerAsFailure()
    {
        User user = EnterLobby();
        bool? ok = null;
        int code = 0;
        // An empty nickname comes back as ERR_OVERLAP_USER_NICKNAME, both in the callback and in
        // Web.ErrorCode.
        Run(Web.SetNickName(user.USN, "", (success, error, slang) => { ok = success; code = error; }));

        Assert.False(ok.Value);
        Assert.Equal((int)eErrorCode.ERR_OVERLAP_USER_NICKNAME, code);
        Assert.Equal(eErrorCode.ERR_OVERLAP_USER_NICKNAME, Web.ErrorCode);
    }

    [Fact]
    public void UnreachableServerIsTriedThreeTimesThenAsksForARestart()
    {
        User user = EnterLobby();
        // With the server down, the request is tried 3 times and then fails with
        // ERR_OVER_MAX_REQUEST_COUNT and a popup ending in "(E4)".
        BootTests.Web.Down = true;
        bool? ok = null;
        Run(Web.GetUserInfo(user.USN, success => ok = success));

        Assert.False(ok.Value);
        Assert.Equal(eErrorCode.ERR_OVER_MAX_REQUEST_COUNT, Web.ErrorCode);
        Assert.Equal(3, Core.Presenter.Get<WebProcessor>().RecvInfo.requestCount);
        Assert.Contains(Core.Presenter.Get<UI_BeforeLoadBundle>().Popups, p => p.Message.EndsWith("(E4)"));

        BootTests.Web.Down = false;
        // With no network the call fails with ERR_CANT_USE_NETWORK. Reachability is restored right
        // after, and the third call must then succeed.
        Application.internetReachability = NetworkReachability.NotReachable;
        Run(Web.GetUserInfo(user.USN, success => ok = success));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.False(ok.Value);
        Assert.Equal(eErrorCode.ERR_CANT_USE_NETWORK, Web.ErrorCode);
        Run(Web.GetUserInfo(user.USN, success => ok = success));
        Assert.True(ok.Value);
    }

    [Fact]
    public void PurchaseThroughTheStoreEndsCancelledAndGrantsNothing()
    {
        User user = EnterLobby();
        long jewel = user.JEWEL;
        stResult_IAB_Flow result = null;
        stBuyInfo buy = new stBuyInfo("Gems", 5501, 1, 0.99f, "gems_100", 1);
        BootTests.Web.Down = true;
        // With the server down, the purchase fails with code 0.
        Run(Core.Presenter.Get<SFManager>().RequestPurchaseItem_Android(buy, r => result = r));
        Assert.False(result.bSuccess);
        Assert.Equal(0, result.nGoogle_Code);

        // A failed transaction id does not leave the next purchase refused.
        BootTests.Web.Down = false;
        // With the server up, the same purchase still fails, now with code 1; DoPurchase is false
        // and the jewels are unchanged.
        Run(Core.Presenter.Get<SFManager>().RequestPurchaseItem_Android(buy, r => result = r));
        Assert.False(result.bSuccess);
        Assert.Equal(1, result.nGoogle_Code);
        Assert.False(Core.Presenter.Get<PluginManager>().DoPurchase());
        Assert.Equal(jewel, (long)user.JEWEL);
    }

    [Fact]
    public void APushTokenTheDeviceHandsOverIsSavedForThePlayer()
    {
        User user = EnterLobby();
        // The token given through the iOS callback must reach the server's record for the player.
        Core.Presenter.Get<PluginManager>().iOS_OnReceivePushToken("tok123");
        GameServer.Web.WebUser account = BootTests.Web.FindUser(user.USN);
        BootTests.RunUntil(() => account.PushToken == "tok123");
    }

    [Fact]
    public void SceneMusicIsMutedByTheSoundToggleAndReplacedOnSceneChange()
    {
        EnterLobby();
        SoundManager sound = Core.Presenter.Get<SoundManager>();
        AudioSource bgm = sound.GetBGMSource();
        Assert.Equal("SND_BGM_Lobby(Clone)", bgm.name);
        Assert.True(bgm.isPlaying);

        ResourceManager rm = Core.Presenter.Get<ResourceManager>();
        // InitToggleEnable runs before the toggles. Toggling sound once mutes the music and the
        // effects, and toggling it again restores them.
        rm.InitToggleEnable();
        rm.ToggleEnableObject(ResourceManager.EToggleEnable.Sound);
        Assert.False(bgm.isPlaying);
        Assert.True(sound._BGMMute && sound._EffectMute);
        rm.ToggleEnableObject(ResourceManager.EToggleEnable.Sound);
        Assert.True(bgm.isPlaying);
        Assert.False(sound._EffectMute);

        // Going to the Lobby scene again replaces the music source; the old one is destroyed and
        // compares equal to null.
        Core.PushCommand(new Assets.Scripts.Cores.Scenes.TransitionSceneCommand("Lobby"));
        BootTests.RunUntil(() => sound.GetBGMSource() != null && sound.GetBGMSource() != bgm);
        Assert.True(bgm == null);
        Assert.True(sound.GetBGMSource().isPlaying);
    }

    [Fact]
    public void ChatCheatsWorkOnlyWhenTheConfigEnablesThem()
    {
        // initialize resets the static cheat state. Without the config file, "immune" is ignored.
        GameCheat.initialize();
        GameCheat.EnterCheat("immune");
        Assert.False(GameCheat.IsOnCheat(GameCheat.ECheatType_Boolean.Immune));

        // The file is read after initialize, when a cheat is entered. "unknown" changes nothing,
        // so Damage stays off.
        File.WriteAllText(ConfigFile, "ENABLE_CHEAT\n");
        GameCheat.EnterCheat("immune");
        GameCheat.EnterCheat("unknown");
        Assert.True(GameCheat.IsOnCheat(GameCheat.ECheatType_Boolean.Immune));
        Assert.False(GameCheat.IsOnCheat(GameCheat.ECheatType_Boolean.Damage));
        // Resets the cheats again so Immune does not carry into later tests.
        GameCheat.initialize();
    }

    [Fact]
    public void SavedSettingsAreReadBackByANewOption()
    {
        EnterLobby();
        FxPro camera = UnityEngine.Object.FindObjectOfType<FxPro>();
        // In the lobby, the camera starts with its color effects on and depth of field off.
        Assert.True(camera.ColorEffectsEnabled);
        Assert.False(camera.DOFEnabled);

        Option option = Core.Singleton.Get<Option>();
        option.GraphicQuality = Option.eGraphicQuality.qLow;
        option.PushAlarm = false;
        option.Chatting = false;
        bool? ok = null;
        Run(Web.SaveOption(success => ok = success));

        Assert.True(ok.Value);
        // A new Option reads back the saved quality, push alarm and chat settings.
        Option read = new Option();
        Assert.Equal(Option.eGraphicQuality.qLow, read.GraphicQuality);
        Assert.False(read.PushAlarm);
        Assert.False(read.Chatting);
    }
}
