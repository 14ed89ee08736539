/*
 * Logs an Auth screen view whenever this panel is enabled.
 */
using UnityEngine;

public class AuthPanel : MonoBehaviour {
  private void OnEnable()
  {
    GAController.Instance.googleAnalytics.LogScreen("Auth");
  }
}
