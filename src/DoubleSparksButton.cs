using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers doubling of collected sparks through a rewarded ad. It is interactable on enable only if
/// an ad is ready and sparks were collected. It disables itself on tap before the ad shows.
/// </summary>
public class DoubleSparksButton : MonoBehaviour {

	void Start () {
		// The tap arrives through UIController's event rather than the Button's own click list.
		UIController.Instance.OnTapDefeatDoubleSparksButtonEvent += OnTapDoubleSparksButton;
	}

	void OnDestroy () {
		UIController.Instance.OnTapDefeatDoubleSparksButtonEvent -= OnTapDoubleSparksButton;
	}

	void OnEnable()
	{
		bool isReady = AdsController.Instance.IsReadyRewardedAds() && AppData.Instance.collectedSparkCount > 0;
		gameObject.GetComponent<Button>().interactable = isReady;
	}

	void OnTapDoubleSparksButton(GameObject go)
	{
		gameObject.GetComponent<Button>().interactable = false;
		AdsController.Instance.ShowRewardedAd(false);
	}

}
