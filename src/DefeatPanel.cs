/*
 * Shows the end-of-run score, best score and collected sparks as counting numbers. UpdateUI must
 * set their targets before the panel is enabled, and OnEnable then starts the three counts 0.5,
 * 0.6 and 0.7 seconds later. A finished ad re-counts the sparks to double the collected amount.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DefeatPanel : MonoBehaviour
{
    public Text scoreText;
    public Text bestScoreText;
    public Text newHightScoreText;
    public Text collectSparksText;
        
    public CountNumber scoreCountNumber;
    public CountNumber bestScoreCountNumber;
    public CountNumber sparksCountNumber;

    private Button _restartButton;
    /// <summary>
    /// Finds the child "DefeatRestartButton" on first access and caches it.
    /// </summary>
    public Button restartButton
    {
        get
        {
            if(_restartButton == null)
            {
                _restartButton = transform.Find("DefeatRestartButton").GetComponent<Button>();
            }
            return _restartButton;
        }
    }


    void Start()
    {
        // Subscribed in Start and removed only in OnDestroy, so ad results still arrive while the
        // panel is inactive.
        AdsController.Instance.AdvertisementFinished += OnAdvertisementFinished;
    }

    void OnEnable()
    {
        StartCoroutine(scoreCountNumber.StartCounter(0.5f));
        StartCoroutine(bestScoreCountNumber.StartCounter(0.6f));
        StartCoroutine(sparksCountNumber.StartCounter(0.7f));

        GAController.Instance.googleAnalytics.LogScreen("Defeat");
    }


    void OnDestroy()
    {
        AdsController.Instance.AdvertisementFinished -= OnAdvertisementFinished;
    }


    public void UpdateUI()
    {
        scoreText.text = "0";
        scoreCountNumber.startScore = 0;
        scoreCountNumber.endScore = Game.Instance.heroes.score;

        bestScoreText.text = "0";
        bestScoreCountNumber.startScore = 0;
        bestScoreCountNumber.endScore = AppData.Instance.bestScore;

        
        collectSparksText.text = "0";
        sparksCountNumber.startScore = 0;
        sparksCountNumber.endScore = AppData.Instance.collectedSparkCount;

        // Restart is only possible while energy is above zero.
        restartButton.interactable = (EnergyController.Instance.energy > 0);
    }

    /// <summary>
    /// isBonus is not read; every finished ad doubles the sparks.
    /// </summary>
    void OnAdvertisementFinished(bool isBonus = false)
    {
        // Counting resumes from the previous target, e.g. 30 collected sparks count on from 30 to
        // 60.
        sparksCountNumber.startScore = sparksCountNumber.endScore;
        sparksCountNumber.endScore = AppData.Instance.collectedSparkCount*2;

        // A coroutine cannot be started from an inactive object, so the label is set directly in
        // that case.
        if(this.gameObject.activeSelf)
        {
            StartCoroutine(sparksCountNumber.StartCounter(0.2f));
        }
        else
        {
            sparksCountNumber.label.text = (AppData.Instance.collectedSparkCount * 2).ToString();
        }
    }
}
