/*
 * Reports the options screen to analytics each time the panel is enabled and holds references to
 * three language toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsPanel : MonoBehaviour
{
	public Toggle optionsEnglishToggle;
	public Toggle optionsRussianToggle;
	public Toggle optionsItalianToggle;

	void Awake()
	{
	}

    void OnEnable()
    {
        GAController.Instance.googleAnalytics.LogScreen("Options");
	}
	
	void UpdateUI()
	{
    }
}
