// Stand-in for Google Play services' Com.Google.Android.Gms.Common.Api.Status (third-party plug-in binding).

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// The status that every Google Play services result carries.
    /// </summary>
    public class Status
    {
    }
}
