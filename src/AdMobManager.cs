/// <summary>
/// The game's ad manager. AdMobOn tells whether ads may be shown again; this build reaches no ad
/// network, so no ad is ever loaded.
/// </summary>
public class AdMobManager
{
    private static AdMobManager _instance;

    public static AdMobManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AdMobManager();
            return _instance;
        }
    }

    public bool AdMobOn { get; set; }
}
