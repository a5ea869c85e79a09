// Stand-in for Google Play services' Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject (third-party plug-in binding).

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// The Java-side object behind a loaded player-stats result.
    /// </summary>
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
