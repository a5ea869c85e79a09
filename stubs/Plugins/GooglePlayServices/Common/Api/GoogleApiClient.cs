// Stand-in for Google Play services' Com.Google.Android.Gms.Common.Api.GoogleApiClient (third-party plug-in binding).

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// The connection to Google Play services; a device without them never has one.
    /// </summary>
    public class GoogleApiClient
    {
    }
}
