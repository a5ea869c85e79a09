// Stand-in for Google Play services' Com.Google.Android.Gms.Common.Api.PendingResult (third-party plug-in binding).

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// A result still to come from Google Play services.
    /// </summary>
    public class PendingResult<R>
    {
    }
}
