/*
 * Stand-in for the Google Mobile Ads SDK, which can't be had here: only the members that
 * RequestBannerScript calls. BannerView works through the game's IGoogleMobileAdsBannerClient, and
 * the stand-in client shows the banner on the screen as an object in play named "Banner".
 */
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;
using UnityEngine.UI;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int width, height;
        public AdSize(int width, int height) { this.width = width; this.height = height; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        IGoogleMobileAdsBannerClient client = new BannerClient();
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => client.CreateBannerView(adUnitId, adSize, position);
        public void LoadAd(AdRequest request) => client.LoadAd(request);
    }
}

namespace GoogleMobileAds.Common
{
    internal class BannerClient : IGoogleMobileAdsBannerClient
    {
        GameObject view;

        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            view = new GameObject("Banner");
            view.AddComponent<Text>().text = position + " " + adSize.width + "x" + adSize.height + ", unit " + adUnitId;
            view.SetActive(false);
        }

        // Shown once loaded.
        public void LoadAd(AdRequest request) => ShowBannerView();
        public void ShowBannerView() => view.SetActive(true);
        public void HideBannerView() => view.SetActive(false);
        public void DestroyBannerView() => Object.Destroy(view);
    }
}
