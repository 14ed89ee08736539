using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The welcome screen; UIController refreshes its best score and sparks before showing it.
/// </summary>
public class WelcomePanel : MonoBehaviour
{
    public Text bestScoreText;
    public Text sparkCountText;

    private void OnEnable()
    {
        GAController.Instance.googleAnalytics.LogScreen("Welcome");
    }

    public void UpdateUI()
    {
        bestScoreText.text = AppData.Instance.bestScore.ToString();
        sparkCountText.text = AppData.Instance.sparkCount.ToString();
    }
}
