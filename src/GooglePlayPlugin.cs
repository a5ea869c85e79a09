using Assets.Scripts.Cores;

/// <summary>
/// The game's Google Play Games wrapper. This build runs without Google Play Games: the SDK
/// initialises but sign-in is unavailable, so achievements and leaderboards cannot be reached.
/// </summary>
public class GooglePlayPlugin : Presenter
{
    public class GoogleAccount
    {
        public string ID = string.Empty;
        public string Name = string.Empty;
    }

    public GoogleAccount GoogleAccountInfo { get; private set; }

    private bool _initialized;
    private bool _authenticated;

    protected override void Awake()
    {
        base.Awake();
        GoogleAccountInfo = new GoogleAccount();
    }

    public void Initialize(Delegate_PlatformLogin callback)
    {
        _initialized = true;
        callback(eLoginType.TYPE_GOOGLE, true, string.Empty);
    }

    public void Login(Delegate_PlatformLogin callback)
    {
        if (!_initialized)
        {
            callback(eLoginType.TYPE_GOOGLE, false, "Google Play Games is not initialized.");
            return;
        }
        callback(eLoginType.TYPE_GOOGLE, false, "Google Play Games sign-in is not available on this device.");
    }

    public void Logout()
    {
        _authenticated = false;
        GoogleAccountInfo = new GoogleAccount();
    }

    public bool GetAuthenticated()
    {
        return _authenticated;
    }

    /// <summary>
    /// The achievement and leaderboard screens need a signed-in player.
    /// </summary>
    public bool ShowAchievement()
    {
        return _authenticated;
    }

    public bool ShowLeaderboard()
    {
        return _authenticated;
    }

    public void UpdateAchievement(Type_Update_Google_Achievement type, string id, int steps, PluginManager.OnComplete_Bool callback)
    {
        callback(_authenticated && !string.IsNullOrEmpty(id));
    }

    public void UpdateLeaderboard(string id, long value, PluginManager.OnComplete_Bool callback)
    {
        callback(_authenticated && !string.IsNullOrEmpty(id));
    }
}
