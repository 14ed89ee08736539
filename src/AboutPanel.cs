/*
 * Shows the bundle version in an optional label; logs an About screen view when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutPanel : MonoBehaviour {

  public Text versionLabel;

  void Start () {
    if (versionLabel) {
      versionLabel.text = CurrentBundleVersion.version;
    }
  }

  private void OnEnable()
  {
    GAController.Instance.googleAnalytics.LogScreen("About");
  }
}
