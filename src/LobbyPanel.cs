/*
 * Multiplayer lobby showing the local user and opponent cards. On enable it restores the loading
 * caption saved in Start, resets both opponent views and starts button polling. SocialController
 * events refresh the cards. Creating an opponent also hides the cancel button and loading
 * indicator.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LobbyPanel : MonoBehaviour
{
    public PlayerDetail userDetail;

	public PlayerDetail opponentDetail;
	public PlayerDetail opponentGamePlayIcon;
	public GameObject buttonCancel;

    public GameObject groupButton1;
    public GameObject groupButton2;
    
    public RectTransform loading;
    public Text loadingText;
    public float loadingAnimationDelay = 0.3f;

    private Button _multiPlayerButton;
    public Button multiPlayerButton
    {
        get
        {
            // Unity's object bool check also treats a destroyed button as missing and finds it
            // again.
            if(!_multiPlayerButton)
            {
                _multiPlayerButton = transform.Find("ButtonGroup1/StartMatchButton").GetComponent<Button>();
            }
            return _multiPlayerButton;
        }
        private set { }
    }

    private Button _freeEnergyButton;
    public Button freeEnergyButton
    {
        get
        {
            if (!_freeEnergyButton)
            {
                _freeEnergyButton = transform.Find("ButtonGroup1/FreeEnergyButton").GetComponent<Button>();
            }
            return _freeEnergyButton;
        }
        private set { }
    }

    private string _defaultLoadingText = null;

    void Start()
    {
        SocialController.Instance.OpponentDataCreated += OnOpponentCreated;
        SocialController.Instance.UserDataChanged += OnUserDataChanged;

        // OnEnable runs before Start the first time, so the null check there skips the restore
        // until this text is captured.
        _defaultLoadingText = loadingText.text;
    }

    void OnDestroy()
    {
        SocialController.Instance.OpponentDataCreated -= OnOpponentCreated;
        SocialController.Instance.UserDataChanged -= OnUserDataChanged;
    }

	void OnEnable()
	{
		if(_defaultLoadingText != null)
		{
			loadingText.text = _defaultLoadingText;
		}

		opponentDetail.Reset();
		opponentGamePlayIcon.Reset();

		StartCheckFreeEnergyButton();

        GAController.Instance.googleAnalytics.LogScreen("Race");
    }

	void OnDisable()
	{
		StopCheckFreeEnergyButton();
	}

	
	public void OnButtonInvite()
    {
        SocialController.Instance.user.InviteFriends();
    }
	 
	void OnSparkCountChanged()
	{
	}
	
	public void UpdateUserUI()
    {
        userDetail.UpdateUI(SocialController.Instance.user, true);
	}

    public void UpdateOpponentUI()
    {
		opponentDetail.UpdateUI(SocialController.Instance.opponent, true);
		opponentGamePlayIcon.UpdateUI(SocialController.Instance.opponent, true);
    }

    /// <summary>
    /// Any user other than the local one is treated as the opponent.
    /// </summary>
    void OnUserDataChanged(SocialUser user)
    {
        if (SocialController.Instance.user.Equals(user))
        {
            UpdateUserUI();
        }
        else
        {
            UpdateOpponentUI();
        }
    }

    void OnOpponentCreated()
    {
        buttonCancel.SetActive(false);
        loading.gameObject.SetActive(false);

        UpdateOpponentUI();
    }

	public void StartCheckFreeEnergyButton()
	{
		// The check runs only when polling starts; with 2 or more energy the buttons keep their
		// current visibility.
		if(EnergyController.Instance.energy < 2)
		{
			// The immediate call updates the buttons in this frame, and the repeating call
			// continues every half second until disabled.
			UpdateMultyPlayerAndFreeEnergyButtons();
			InvokeRepeating("UpdateMultyPlayerAndFreeEnergyButtons",0f,0.5f);
		}
	}

	public void StopCheckFreeEnergyButton()
	{
		CancelInvoke("UpdateMultyPlayerAndFreeEnergyButtons");
	}

	private void UpdateMultyPlayerAndFreeEnergyButtons()
	{
		bool isReady = AdsController.Instance.IsReadyRewardedAds();
		// e.g. energy 0 with an ad ready shows the free-energy button in place of the match
		// button; energy 1 always shows the match button.
		bool needShowFreeEnergy = (EnergyController.Instance.energy < 1 && isReady);

		multiPlayerButton.gameObject.SetActive(!needShowFreeEnergy);
		freeEnergyButton.gameObject.SetActive(needShowFreeEnergy);
	}
}
