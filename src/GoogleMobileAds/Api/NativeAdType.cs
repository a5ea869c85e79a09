namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The type of native ad to load.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Native ad unit backed by a custom template.
        /// </summary>
        CustomTemplate = 0,
    }
}
