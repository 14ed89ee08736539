/*
 * Shows the panel with a localized "LOADING" or "WAITING RESULTS" caption, setting the text before
 * activation so the caption is in place when it appears.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingPanel : MonoBehaviour {
    public Text label;

    public void ShowLoading()
    {
        label.text = LocalizationController.Instance.GetTextValue("LOADING");

        this.gameObject.SetActive(true);

    }

    public void ShowWaitingResult()
    {
        label.text = LocalizationController.Instance.GetTextValue("WAITING RESULTS");

        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        GAController.Instance.googleAnalytics.LogScreen("Loading");
    }
}
