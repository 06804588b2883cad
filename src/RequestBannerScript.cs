/*
 * When its object starts, creates a standard-size banner anchored at the top of the screen and
 * loads it with a request built from default settings.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class RequestBannerScript : MonoBehaviour
{
    // Use this for initialization

    void Start()
    {
        RequestBanner();
    }

    private void RequestBanner()
    {
        string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

        BannerView banner = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);

        AdRequest request = new AdRequest.Builder().Build();
        banner.LoadAd(request);
    }
}
