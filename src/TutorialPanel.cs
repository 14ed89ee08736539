/*
 * Each time this panel becomes active, it logs the screen "Tutorial" through
 * GAController.Instance.googleAnalytics.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour
{
    private void OnEnable()
    {
        GAController.Instance.googleAnalytics.LogScreen("Tutorial");
    }
}
