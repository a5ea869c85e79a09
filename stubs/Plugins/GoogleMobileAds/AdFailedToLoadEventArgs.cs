// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.AdFailedToLoadEventArgs (third-party plug-in).
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Says why an ad did not load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
