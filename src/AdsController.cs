using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded video ads: free energy from the welcome screen and the lobby, and doubled sparks on the
/// defeat screen.
/// </summary>
public class AdsController : MonoBehaviour
{
    private const string rewardedVideoPlacementId = "rewardedVideo";

    public static AdsController Instance;

    public delegate void AdvertisementFinishedEvent(bool isBonus);
    public event AdvertisementFinishedEvent AdvertisementFinished;

    public event Action RewardedAdShowed;
    public event Action RewardedAdHidden;

    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {

    }

    public bool IsReadyRewardedAds()
    {
        return Advertisement.IsReady(rewardedVideoPlacementId);
    }

    /// <summary>
    /// isEnergy picks the reward: energy, or the run's collected sparks once more.
    /// </summary>
    public void ShowRewardedAd(bool isEnergy)
    {
        if (!IsReadyRewardedAds())
        {
            return;
        }

        if (RewardedAdShowed != null)
        {
            RewardedAdShowed();
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) => OnRewardedAdResult(result, isEnergy);
        Advertisement.Show(rewardedVideoPlacementId, options);
    }

    private void OnRewardedAdResult(ShowResult result, bool isEnergy)
    {
        if (RewardedAdHidden != null)
        {
            RewardedAdHidden();
        }

        // Only a video watched to the end is rewarded.
        if (result != ShowResult.Finished)
        {
            return;
        }

        if (isEnergy)
        {
            EnergyController energyController = EnergyController.Instance;
            energyController.energy = Mathf.Min(energyController.energy + Consts.refillAdsEnergyCount, energyController.maxEnergy);
        }
        else
        {
            // The run's sparks were banked at game over, so adding them again doubles them.
            AppData.Instance.sparkCount += AppData.Instance.collectedSparkCount;
        }

        if (AdvertisementFinished != null)
        {
            AdvertisementFinished(!isEnergy);
        }
    }
}
