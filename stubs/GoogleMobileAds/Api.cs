// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api) with no network: an interstitial
// with an ad unit id loads at once, one without fails to load, and Show prints that it was shown.
// AdFailedToLoadEventArgs stays in src/.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = !string.IsNullOrEmpty(adUnitId);
            if (!loaded && OnAdFailedToLoad != null)
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
        }

        public bool IsLoaded() { return loaded; }

        public void Show() { Debug.Log("[ad] interstitial " + adUnitId + " shown"); }
    }
}
