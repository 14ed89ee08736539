/*
 * Shares the player's score together with a screenshot. The defeat-screen share button calls Share
 * with the hero's current score. Share fills messagePattern and runs NativeShare's
 * screenshot-sharing coroutine on this component.
 */
using UnityEngine;

public class ShareController : MonoBehaviour
{
    public static ShareController Instance;

    // Native share 
    NativeShare _nativeShare = new NativeShare();
    // Message pattern
    string messagePattern = "I arrived to discover {0} miles in the space of Starfly! Can you beat me? {1}";

    private void Awake()
    {
        Instance = this;
    }

    #region Internal methods

    public void Init()
    {

    }

    #endregion

    #region MonoBehaviour methods

    void Start()
    {
        UIController.Instance.OnTapDefeatShareButtonEvent += OnTapDefeatShareButton;
    }

    void OnDestroy()
    {
        UIController.Instance.OnTapDefeatShareButtonEvent -= OnTapDefeatShareButton;
    }
    #endregion

    #region Private methods

    public void OnTapDefeatShareButton(GameObject go)
    {
        Share(Game.Instance.heroes.score);
    }

    /// <summary>
    /// Share game score on several platform by passing screenshot as arguments.
    /// </summary>
    /// <param name="score"> The score to share</param>
    public void Share(int score)
    {
        // {0} receives the score and {1} the download link. For example, a score of 42 gives
        // "...to discover 42 miles in the space...".
        string message = string.Format(messagePattern, score.ToString(), "http://www.game-downloads.example/get/STRFLY");
        StartCoroutine(_nativeShare.ShareScreenshotWithText(message));
    }
    #endregion
}
