using UnityEngine;

/// <summary>
/// Reports the rate-app screen to analytics whenever the panel is enabled.
/// </summary>
public class RateAppPanel : MonoBehaviour
{
    void OnEnable()
    {
        GAController.Instance.googleAnalytics.LogScreen("RateApp");
    }
}
