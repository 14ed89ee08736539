using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The welcome screen; its best score and sparks are refreshed each time it is shown, the pause
/// screen included.
/// </summary>
public class WelcomePanel : MonoBehaviour
{
    public Text bestScoreText;
    public Text sparkCountText;

    private void OnEnable()
    {
        UpdateUI();
        GAController.Instance.googleAnalytics.LogScreen("Welcome");
    }

    public void UpdateUI()
    {
        bestScoreText.text = AppData.Instance.bestScore.ToString();
        sparkCountText.text = AppData.Instance.sparkCount.ToString();
    }
}
