// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.CustomNativeEventArgs (third-party plug-in).
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Carries a loaded custom native ad; no ad ever loads here.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
