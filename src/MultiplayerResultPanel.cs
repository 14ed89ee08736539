/*
 * After a match, animates the rating change and both players' ratings. OnUserDataChange arms the
 * counters with start and end values chosen by the defeat status. Reaching
 * MultiPlayerOverVictoryData or MultiPlayerOverDefeatData then starts them. User data must
 * therefore arrive before that status for the counts to use new values.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerResultPanel : MonoBehaviour
{
    [Header("Ui elements")]

    public Text ratingPartText;
    public CountNumber ratingCountNumber;

    public RectTransform position1;
    public RectTransform position2;

    [Space()]
    public PlayerDetail userDetail;
    public CountNumber userDetailCountNumber;

    public PlayerDetail opponentDetail;
    public CountNumber opponentDetailCountNumber;
	
	void Start()
	{
        SocialController.Instance.UserDataChanged += OnUserDataChange;
		GameplayController.Instance.GameplayStatusChanged += OnGameplayStatusChanged;
	}
	
    void OnEnable()
    {
        GAController.Instance.googleAnalytics.LogScreen("MultiPlayerResults");

    }

	void OnDestroy()
	{
        SocialController.Instance.UserDataChanged -= OnUserDataChange;
		GameplayController.Instance.GameplayStatusChanged -= OnGameplayStatusChanged;
    }
	
    /// <summary>
    /// Moves each card into its slot and zeroes its anchored position so it sits on the slot's
    /// anchor.
    /// </summary>
    void UpdatePositions(PlayerDetail first, PlayerDetail second)
    {
        first.transform.SetParent(position1);
        first.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        second.transform.SetParent(position2);
        second.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    void OnUserDataChange(SocialUser user)
    {
        if (SocialController.Instance.user.Equals(user))
        {
			int userPart = user.winPart;
			// The local user gets winPart unless the status is one of the two defeat states.
			if(GameplayController.Instance.status == GameplayStatus.MultiPlayerOverDefeat || 
                GameplayController.Instance.status == GameplayStatus.MultiPlayerOverDefeatData)
            {
                userPart = user.losePart;
            }
			
			ratingPartText.text = "0";
			ratingCountNumber.startScore = 0;
            ratingCountNumber.endScore = userPart;
            // The change is shown with "+" when it is zero or more.
            ratingCountNumber.isNeedSign = true;
            
            userDetail.UpdateUI(user, true);
            
            if(userDetailCountNumber)
            {
                // e.g. rating 1200 with a part of 15 counts from 1200 to 1215.
                userDetailCountNumber.startScore = user.rating;
                userDetailCountNumber.endScore = user.rating + userPart;
            }
        }
        else
        {
			// The opponent takes the opposite side: losePart when the user won, winPart when the
			// user lost.
			int opponentPart = user.losePart;
            if(GameplayController.Instance.status == GameplayStatus.MultiPlayerOverDefeat || 
                GameplayController.Instance.status == GameplayStatus.MultiPlayerOverDefeatData)
            {
                opponentPart = user.winPart;
            }

            opponentDetail.UpdateUI(user, true);

            if(opponentDetailCountNumber)
            {
                opponentDetailCountNumber.startScore = user.rating;
                opponentDetailCountNumber.endScore = user.rating + opponentPart;
            }
        }
    }
    
    void OnGameplayStatusChanged(GameplayStatus gameplayStatus)
    {
        if (gameplayStatus == GameplayStatus.MultiPlayerOverVictoryData || gameplayStatus == GameplayStatus.MultiPlayerOverDefeatData)
        {
			// The rating change counts first, and both player ratings follow 0.2 seconds later.
			StartCoroutine(ratingCountNumber.StartCounter(0.5f));
	        if(userDetailCountNumber)
	        {
	            StartCoroutine(userDetailCountNumber.StartCounter(0.7f));
	        }
	        if(opponentDetailCountNumber)
	        {
	            StartCoroutine(opponentDetailCountNumber.StartCounter(0.7f));
	        }
		}

    }
}
