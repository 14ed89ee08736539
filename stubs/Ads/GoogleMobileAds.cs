// Stand-in for Google Mobile Ads (GoogleMobileAds.Api, banner and interstitial): always loaded; showing prints one line, an interstitial closes at once.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        private readonly AdPosition _position;
        private bool _visible;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { _position = position; }

        public void LoadAd(AdRequest request) { }

        public void Show()
        {
            if (_visible) return;
            _visible = true;
            UnityEngine.Debug.Log("Ad: banner shown at the " + (_position == AdPosition.Top ? "top" : "bottom"));
        }

        public void Hide()
        {
            if (!_visible) return;
            _visible = false;
            UnityEngine.Debug.Log("Ad: banner hidden");
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { }

        public bool IsLoaded() { return true; }

        public void Show()
        {
            UnityEngine.Debug.Log("Ad: interstitial shown");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            // Both handlers run inside Show, before it returns; in the Google Mobile Ads SDK,
            // OnAdClosed comes later, when the player dismisses the ad.
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
