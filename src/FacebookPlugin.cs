using System.Collections.Generic;
using Assets.Scripts.Cores;

/// <summary>
/// The game's Facebook wrapper. This build runs without the Facebook app: the SDK initialises but
/// sign-in is unavailable, so no account and no friends are known.
/// </summary>
public class FacebookPlugin : Presenter
{
    public class FackbookAccount
    {
        public string ID = string.Empty;
        public string Name = string.Empty;
    }

    public FackbookAccount FacebookAccountInfo { get; private set; }

    public List<stFacebookFriendInfo> Friends { get; private set; }

    /// <summary>
    /// Purchases reported to Facebook's app events, as (price, product id).
    /// </summary>
    public List<KeyValuePair<float, string>> LoggedPurchases { get; private set; }

    private bool _initialized;
    private bool _authenticated;

    protected override void Awake()
    {
        base.Awake();
        FacebookAccountInfo = new FackbookAccount();
        Friends = new List<stFacebookFriendInfo>();
        LoggedPurchases = new List<KeyValuePair<float, string>>();
    }

    public void Initialize(Delegate_PlatformLogin callback)
    {
        _initialized = true;
        callback(eLoginType.TYPE_FACEBOOK, true, string.Empty);
    }

    public void Login(Delegate_PlatformLogin callback)
    {
        if (!_initialized)
        {
            callback(eLoginType.TYPE_FACEBOOK, false, "Facebook is not initialized.");
            return;
        }
        callback(eLoginType.TYPE_FACEBOOK, false, "Facebook sign-in is not available on this device.");
    }

    public void Logout()
    {
        _authenticated = false;
        FacebookAccountInfo = new FackbookAccount();
        Friends.Clear();
    }

    public bool GetAuthenticated()
    {
        return _authenticated;
    }

    public void LogPurchase(float price, string productID)
    {
        LoggedPurchases.Add(new KeyValuePair<float, string>(price, productID));
    }
}
