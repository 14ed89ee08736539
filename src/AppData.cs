/*
 * Holds the player's saved settings and counters in one shared instance, built by the static
 * constructor and reached through Instance. Each stored property loads from SPlayerPrefs on first
 * read and keeps the value in a nullable cache field for the rest of the session. Setting a
 * property updates the cache, writes the value back and saves at once. Two events let listeners
 * react when the spark count changes or the tutorial is switched on. The public fields are
 * per-session state and are not written to storage.
 */
using System;
using PlayFab;

public sealed class AppData
{
    public delegate void SparkCountChangedEvent();

    public delegate void TutorialEnabledEvent();

    #region Events

    /// <summary>
    /// Raised by the sparkCount setter after the save, on every assignment, even when the value is
    /// unchanged.
    /// </summary>
    public event SparkCountChangedEvent SparkCountChanged;
    /// <summary>
    /// Raised only when enableTutorial is set to true, after the save; setting it to false raises
    /// nothing.
    /// </summary>
    public event TutorialEnabledEvent TutorialEnabled;

    #endregion

    private const string bestScoreKey = "bestScoreKey";
    private const string sparkCountKey = "sparkCountKey";
    private const string gamesPlayedCountKey = "gamesPlayedCountKey";
    private const string enableTutorialKey = "enableTutorialKey";
    private const string removeAdslKey = "removeAdsKey";
    private const string controlTypeKey = "controlTypeKey";

    private string firstLaunchKey = "firstLaunchKey";

    private static readonly AppData instance;

    /// <summary>
    /// Each nullable field below stays empty until its property is first read or set; HasValue
    /// marks that storage has already been consulted.
    /// </summary>
    private int? _bestScore;
    private int? _sparkCount;
    /// <summary>
    /// Not persisted, unlike sparkCount.
    /// </summary>
    public int collectedSparkCount;

    private int? _gamesPlayedCount;

    private DateTime? _firstLaunchDateTime;

    private bool? _enableTutorial;

    private bool? _isRemoveAds;

    private UserControlType? _controlType;

    public float startTime;

    public bool isOpponentReady;

    public bool isBackFromLobby = false;

    #region Properties
    
    public static AppData Instance
    {
        get { return instance; }
    }

    public int bestScore
    {
        get
        {
            if (!_bestScore.HasValue)
            {
                if (SPlayerPrefs.HasKey(bestScoreKey))
                {
                    _bestScore = SPlayerPrefs.GetInt(bestScoreKey);
                }
                else
                {
                    _bestScore = 0;
                }
            }
            return _bestScore.Value;
        }
        set
        {
            // Reading through the getter loads the saved best first, so even the first assignment
            // compares against the stored value.
            int lastValue = bestScore;
            _bestScore = value;
            // The cache always takes the new value, but storage is written only when the value
            // beats the previous one: with 120 saved, setting 90 leaves 120 stored while this
            // session reads 90.
            if (_bestScore.HasValue && lastValue < _bestScore.Value)
            {
                SPlayerPrefs.SetInt(bestScoreKey, _bestScore.Value);
                SPlayerPrefs.Save();
            }
        }
    }

    public int sparkCount
    {
        get
        {
            if (!_sparkCount.HasValue)
            {
                if (SPlayerPrefs.HasKey(sparkCountKey))
                {
                    _sparkCount = SPlayerPrefs.GetInt(sparkCountKey);
                }
                else
                {
                    _sparkCount = 0;
                }
            }
            return _sparkCount.Value;
        }
        set
        {
            _sparkCount = value;
            SPlayerPrefs.SetInt(sparkCountKey, _sparkCount.Value);
            SPlayerPrefs.Save();
            // The null check stops an assignment with no subscribers from throwing.
            if (SparkCountChanged != null)
            {
                SparkCountChanged();
            }
        }
    }

    public int gamesPlayedCount
    {
        get
        {
            if (!_gamesPlayedCount.HasValue)
            {
                if (SPlayerPrefs.HasKey(gamesPlayedCountKey))
                {
                    _gamesPlayedCount = SPlayerPrefs.GetInt(gamesPlayedCountKey);
                }
                else
                {
                    _gamesPlayedCount = 0;
                }
            }
            return _gamesPlayedCount.Value;
        }
        set
        {
            _gamesPlayedCount = value;
            SPlayerPrefs.SetInt(gamesPlayedCountKey, _gamesPlayedCount.Value);
            SPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// With no stored value, or an empty one, this returns the current UTC time without saving it.
    /// Repeat reads in the session reuse it; Game.Start saves the value read.
    /// </summary>
    public DateTime firstLaunchDateTime
    {
        get
        {
            if (!_firstLaunchDateTime.HasValue)
            {
                if (SPlayerPrefs.HasKey(firstLaunchKey))
                {
                    string firstLaunchValue = SPlayerPrefs.GetString(firstLaunchKey);
                    if (!String.IsNullOrEmpty(firstLaunchValue))
                    {
                        // The parsed value is converted to UTC so the cache matches the
                        // DateTime.UtcNow fallbacks.
                        _firstLaunchDateTime = Convert.ToDateTime(firstLaunchValue).ToUniversalTime();
                    }
                    else
                    {
                        _firstLaunchDateTime = DateTime.UtcNow;
                    }
                }
                else
                {
                    _firstLaunchDateTime = DateTime.UtcNow;
                }
            }
            return _firstLaunchDateTime.Value;
        }
        set
        {
            _firstLaunchDateTime = value;
            // The "R" (RFC1123) format keeps whole seconds only, so a value written here reads
            // back without its milliseconds.
            SPlayerPrefs.SetString(firstLaunchKey, _firstLaunchDateTime.Value.ToUniversalTime().ToString("R"));
            SPlayerPrefs.Save();
        }
    }

    public bool enableTutorial
    {
        get
        {
            if (!_enableTutorial.HasValue)
            {
                if (SPlayerPrefs.HasKey(enableTutorialKey))
                {
                    // Any stored number other than 1 reads as false; with no key the tutorial
                    // defaults to on.
                    _enableTutorial = SPlayerPrefs.GetInt(enableTutorialKey) == 1;
                }
                else
                {
                    _enableTutorial = true;
                }
            }
            return _enableTutorial.Value;
        }
        set
        {
            _enableTutorial = value;
            SPlayerPrefs.SetInt(enableTutorialKey, _enableTutorial.Value ? 1 : 0);
            SPlayerPrefs.Save();
            if (value && TutorialEnabled != null)
            {
                TutorialEnabled();
            }
        }
    }

    public bool isRemoveAds
    {
        get
        {
            if (!_isRemoveAds.HasValue)
            {
                if (SPlayerPrefs.HasKey(removeAdslKey))
                {
                    // Only a stored 1 counts as ads removed.
                    _isRemoveAds = SPlayerPrefs.GetInt(removeAdslKey) == 1;
                }
                else
                {
                    _isRemoveAds = false;
                }
            }
            return _isRemoveAds.Value;
        }
        set
        {
            _isRemoveAds = value;
            SPlayerPrefs.SetInt(removeAdslKey, _isRemoveAds.Value ? 1 : 0);
            SPlayerPrefs.Save();
        }
    }

    public UserControlType controlType
    {
        get
        {
            if (!_controlType.HasValue)
            {
                if (SPlayerPrefs.HasKey(controlTypeKey))
                {
                    // A stored 0 maps to Tap and any other number to Swipe, matching the 0 or 1
                    // the setter writes; with no key the default is Tap.
                    _controlType = SPlayerPrefs.GetInt(controlTypeKey) == 0 ? UserControlType.Tap : UserControlType.Swipe;
                }
                else
                {
                    _controlType = UserControlType.Tap;
                }
            }
            return _controlType.Value;
        }
        set
        {
            _controlType = value;
            SPlayerPrefs.SetInt(controlTypeKey, _controlType == UserControlType.Tap ? 0 : 1);
            SPlayerPrefs.Save();
        }
    }
    
    #endregion
    
    /// <summary>
    /// Builds the single instance before Instance is first used; the private constructor below
    /// stops other code from creating more.
    /// </summary>
    static AppData()
    {
        instance = new AppData();
    }

    private AppData()
    {
        
    }
}
