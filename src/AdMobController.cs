using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The banner during single-player play and an interstitial after games, at most one every
/// Consts.adsWaitForGamesCount games and Consts.adsWaitForNextInSeconds seconds; no ads once a
/// purchase has removed them.
/// </summary>
public class AdMobController : MonoBehaviour
{
    private const string bannerAdUnitId = "YOUR_ADMOB_BANNER_ID";
    private const string interstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_ID";

    public static AdMobController Instance;

    public event Action InterstitialAdShowed;
    public event Action InterstitialAdHidden;
    public event Action RewardedAdShowed;
    public event Action RewardedAdHidden;

    private BannerView _bannerView;
    private InterstitialAd _interstitialAd;

    private int _gamesCountAfterInterstitial = 0;
    private float _lastInterstitialTime = 0;

    /// <summary>
    /// The ads are made here, not in Init: the first gameplay status, set before Init runs, already
    /// hides the banner.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        _bannerView = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
        _bannerView.LoadAd(new AdRequest.Builder().Build());
        _bannerView.Hide();

        _interstitialAd = new InterstitialAd(interstitialAdUnitId);
        _interstitialAd.OnAdOpening += OnInterstitialAdOpening;
        _interstitialAd.OnAdClosed += OnInterstitialAdClosed;
        _interstitialAd.LoadAd(new AdRequest.Builder().Build());
    }

    public void Init()
    {
        _lastInterstitialTime = Time.time;
    }

    public void ShowBanner()
    {
        if (AppData.Instance.isRemoveAds)
        {
            return;
        }

        _bannerView.Show();
    }

    public void HideBanner()
    {
        _bannerView.Hide();
    }

    /// <summary>
    /// Called after every game; the games are counted even while the time has not yet passed.
    /// </summary>
    public void TryShowInterstitialAd()
    {
        if (AppData.Instance.isRemoveAds)
        {
            return;
        }

        _gamesCountAfterInterstitial++;
        if (_gamesCountAfterInterstitial < Consts.adsWaitForGamesCount || Time.time - _lastInterstitialTime < Consts.adsWaitForNextInSeconds)
        {
            return;
        }

        if (_interstitialAd.IsLoaded())
        {
            _gamesCountAfterInterstitial = 0;
            _lastInterstitialTime = Time.time;
            _interstitialAd.Show();
            _interstitialAd.LoadAd(new AdRequest.Builder().Build());
        }
    }

    private void OnInterstitialAdOpening(object sender, EventArgs args)
    {
        if (InterstitialAdShowed != null)
        {
            InterstitialAdShowed();
        }
    }

    private void OnInterstitialAdClosed(object sender, EventArgs args)
    {
        if (InterstitialAdHidden != null)
        {
            InterstitialAdHidden();
        }
    }
}
