// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.AdRequest (third-party plug-in).

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// What an ad load asks for; no ad is ever served here.
    /// </summary>
    public class AdRequest
    {
    }
}
