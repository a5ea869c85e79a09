// Stand-in for Google Play services' Com.Google.Android.Gms.Games.Stats.PlayerStats (third-party plug-in binding).

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// The statistics Play Games keeps about the signed-in player.
    /// </summary>
    public interface PlayerStats
    {
    }
}
