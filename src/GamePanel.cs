/*
 * In-game HUD for single-player and multiplayer races. Awake and Start subscribe to material
 * colour, hero life and hero death events, which are removed in OnDestroy. LateUpdate throttles
 * text updates to one per uiUpdateFrameDelay. In multiplayer it also moves both distance sliders
 * every frame. SetVisibleMultiplayerUI(true) must run before a multiplayer race, since it sets the
 * finish distance the sliders divide by.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : MonoBehaviour
{
    [Header("SinglePlayer")]
    public Text scoreText;
	public Image leftProgressBarBackImage;
	public Image rightProgressBarBackImage;
	public Image progressBarScoreBackImage;
	public Button pauseButton;
	
	[Header("MultiPlayer")]
	public Text MPUserName;
	public Text MPOpponentName;

	public Text MPUserPosition;
	public Text MPOpponentPosition;

	public TextMesh MPDistance;
	
	public Transform firstSlot;
	public Transform secondSlot;

    public RectTransform firstUser;
    public RectTransform secondUser;

    public Slider distanceIndicator;
    public Slider opponentDistanceIndicator;

	public GameObject SingleUIGroup;
	public GameObject MultiGameUIGroup;
	
	private Heroes _heroes;
	private HeroesOpponent _heroesOpponent;

	public Text FPSText;

    [Tooltip("In seconds")]
    public float uiUpdateFrameDelay = 0.1f;
    /// <summary>
    /// Any value not above the current Time.time makes the next LateUpdate refresh at once; 0 and
    /// -1 both do.
    /// </summary>
    private float _nextUpdateTime = -1;

    /// <summary>
    /// Until set, the negative divisor makes each ratio negative, and Clamp01 keeps the sliders at
    /// 0.
    /// </summary>
    private int finishDistance = -1;

    /// <summary>
    /// Parents the two position rows into the first and second slots and shows the local user's
    /// position text fully white only when the user leads.
    /// </summary>
    public void ShowUsersInTheOrder(RectTransform firstInTable, RectTransform secondInTable)
    {
        // Returns early when the requested leader already sits in the first slot, so repeated
        // calls each tick cost nothing.
        if (firstSlot.Equals(firstInTable.parent))
        {
            return;
        }

        firstInTable.SetParent(firstSlot);
        firstInTable.anchoredPosition3D = Vector3.zero;

        secondInTable.SetParent(secondSlot);
        secondInTable.anchoredPosition3D = Vector3.zero;

        // The trailing player's position text gets alpha 0.5.
        Color halfWhite = new Color(1, 1, 1, 0.5f);

		bool isUserFirst = firstUser.Equals(firstInTable);
		MPUserPosition.color = isUserFirst ? Color.white : halfWhite;
		MPOpponentPosition.color = isUserFirst ? halfWhite : Color.white;
    }

    public void SetVisibleMultiplayerUI(bool isVisible)
    {
		// Showing schedules an immediate text refresh.
		_nextUpdateTime = (isVisible?0:-1);

        if (isVisible)
        {
            distanceIndicator.value = 0;
            opponentDistanceIndicator.value = 0;
            finishDistance = GameplayController.Instance.finishScore;

            // Each race starts with the local user shown first.
            ShowUsersInTheOrder(firstUser, secondUser);
        }
    }


	public void UpdateMultiplayerInfo()
	{
        MPUserName.text = SocialController.Instance.user.shortName;

		if(SocialController.Instance.opponent!=null)
		{
            MPOpponentName.text = SocialController.Instance.opponent.shortName;
		}

	}

	void Awake () 
    {
		FPSText.gameObject.SetActive(false);

		MaterialsData.Instance.MaterialColorsChanged += OnMaterialColorsChanged;
	}

	void Start()
	{
		_heroes = Game.Instance.heroes;
		_heroesOpponent = Game.Instance.heroesOpponent;

		Game.Instance.heroes.LifeChanged += OnHeroesLifeChanged;

        Game.Instance.heroes.Dead += OnHeroesDead;
        Game.Instance.heroes.DeadExhausted += OnHeroesDead;

        OnMaterialColorsChanged();
	}

    void OnEnable()
    {
        GAController.Instance.googleAnalytics.LogScreen("SinglePlayerGame");
    }
	
	void OnDestroy()
	{
        Game.Instance.heroes.LifeChanged -= OnHeroesLifeChanged;

        Game.Instance.heroes.Dead -= OnHeroesDead;
        Game.Instance.heroes.DeadExhausted -= OnHeroesDead;

		MaterialsData.Instance.MaterialColorsChanged -= OnMaterialColorsChanged;
	}

    void LateUpdate()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

		if(FPSText.gameObject.activeSelf)
		{
			// Unscaled time keeps the reading valid under pause or slow motion, e.g. 0.016 s gives
			// 62.
			int fps = (int)(1f / Time.unscaledDeltaTime);
			FPSText.text = fps.ToString();
		}

        if (_nextUpdateTime <= Time.time)
        {
            // The next refresh is measured from now, so at 0.1 s delay the score text changes at
            // most ten times a second.
            _nextUpdateTime = Time.time + uiUpdateFrameDelay;

            OnUIUpdate();
        }

        if(MultiGameUIGroup.gameObject.activeSelf)
        {
            // e.g. score 150 with finish 300 fills the slider halfway. Scores past the finish stay
            // at 1.
            float value = (float)Game.Instance.heroes.score/ (float)finishDistance;
            value = Mathf.Clamp01(value);
            distanceIndicator.value = value;

            value = (float)Game.Instance.heroesOpponent.score/ (float)finishDistance;
            value = Mathf.Clamp01(value);
            opponentDistanceIndicator.value = value;

        }
	}

    void OnHeroesLifeChanged()
    {
        Heroes heroes = Game.Instance.heroes;

		// life is written straight into fillAmount, which Image treats as a 0 to 1 fraction, so
		// both bars shrink together.
		leftProgressBarBackImage.fillAmount = heroes.life;
		rightProgressBarBackImage.fillAmount = heroes.life;
    }

    void OnUIUpdate()
    {
		if(!GameplayController.Instance.isMultiplayerGame)
		{
			scoreText.text = _heroes.score.ToString();
		}
		else
		{
			// A positive difference means the local hero is further along z.
			float positionDifference = _heroes.transform.position.z - _heroesOpponent.transform.position.z;

            string sign = positionDifference > 0 ? "-":( positionDifference < 0 ? "+":string.Empty);
            // The gap is shown in units of 20 and rounded to three decimals, e.g. a difference of
            // 30 displays "-1.50" and one of -10 displays "+0.50".
            MPDistance.text = sign+(Mathf.Round(Mathf.Abs(positionDifference) / 20 * 1000) / 1000).ToString("0.00");

            // A difference of exactly zero leaves the current order unchanged.
            if(positionDifference > 0)
            {
                ShowUsersInTheOrder(firstUser, secondUser);
            }
            else if(positionDifference < 0)
            {
                ShowUsersInTheOrder(secondUser, firstUser);
            }
		}
    }

    void OnHeroesDead()
    {
        // Death hides the pause button so pausing is no longer offered.
        if (null != pauseButton)
        {
            pauseButton.gameObject.SetActive(false);
        }
    }

    void OnDiactivate()
    {
        this.gameObject.SetActive(false);
    }

	void OnMaterialColorsChanged()
	{
		Color color = MaterialsData.Instance.ActiveMaterialByType(MaterialType.HeroMaterialType).color;
		// Each channel of the hero colour is brightened 2.25 times and capped at 1, e.g. 0.2
		// becomes 0.45 and 0.6 becomes 1.
		float r = Mathf.Min(color.r*2.25f,1f);
		float g = Mathf.Min(color.g*2.25f,1f);
		float b = Mathf.Min(color.b*2.25f,1f);

		leftProgressBarBackImage.color = new Color(r,g,b);
		rightProgressBarBackImage.color = new Color(r,g,b);
	}
}
