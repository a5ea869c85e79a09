/*
 * Access to one custom native template ad: its template id, its asset names, and text or image
 * bytes looked up by key. It also reports clicks per asset and records impressions.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // This interface is implemented by
    // GoogleMobileAds.Api.CustomNativeTemplateAd.
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
