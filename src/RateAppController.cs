/*
 * Decides whether the rate-app prompt may be shown, and opens the store page when the user chooses
 * to rate. Two persisted values drive it: a cancelled flag and a remind-later date. Each is read
 * from SPlayerPrefs on first use, cached in a nullable field, and written back with Save on every
 * set. UI button events set them: rating or cancelling sets the flag, and the back button
 * schedules a reminder 180 seconds ahead. CanShowRateAppDialog combines these with the
 * games-played count and the time elapsed.
 */
using System;
using UnityEngine;

public class RateAppController : MonoBehaviour
{
    public static RateAppController Instance;

    /// <summary>
    /// A null value means the flag has not been read from prefs yet.
    /// </summary>
    private bool? _isRateAppCancelled = null;
    /// <summary>
    /// This stays null while no date is stored, so the getter checks prefs again on each read until
    /// a date exists.
    /// </summary>
    private DateTime? _remindLaterDate = null;

    // Template review URL
    private string templateReviewURL = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_ID";
    private string templateReviewURLiOS7 = "itms-apps://itunes.apple.com/app/idAPP_ID";
    private string templateReviewURLiOS8 = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
    private string templateReviewURLAndroid = "http://play.google.com/store/apps/details?id=APP_ID";

    private string rateAppCancelledKey = "rateAppCancelledKey";
    private string rateAppRemindDateKey = "rateAppRemindDateKey";

    public bool isRateAppCancelled
    {
        get
        {
            if (_isRateAppCancelled == null)
            {
                if (SPlayerPrefs.HasKey(rateAppCancelledKey))
                {
                    // Any stored value other than 1 counts as not cancelled.
                    _isRateAppCancelled = SPlayerPrefs.GetInt(rateAppCancelledKey) == 1;
                }
                else
                {
                    _isRateAppCancelled = false;
                }
            }

            return (bool)_isRateAppCancelled;
        }
        private set
        {
            _isRateAppCancelled = value;
            SPlayerPrefs.SetInt(rateAppCancelledKey, (bool)_isRateAppCancelled ? 1 : 0);
            SPlayerPrefs.Save();
        }
    }

    public DateTime? remindLaterDate
    {
        get
        {
            if (_remindLaterDate == null && SPlayerPrefs.HasKey(rateAppRemindDateKey))
            {
                string remindDateStr = SPlayerPrefs.GetString(rateAppRemindDateKey);
                if (!String.IsNullOrEmpty(remindDateStr))
                {
                    // The text was written in "R" format. It is turned back into UTC here so it
                    // can be subtracted from DateTime.UtcNow.
                    _remindLaterDate = Convert.ToDateTime(remindDateStr).ToUniversalTime();
                }
            }
            return _remindLaterDate;
        }
        private set
        {
            _remindLaterDate = value;
            // The getter is read right after the field is assigned, so this stores the new value.
            // The "R" format keeps second precision only.
            SPlayerPrefs.SetString(rateAppRemindDateKey, remindLaterDate.Value.ToUniversalTime().ToString("R"));
            SPlayerPrefs.Save();
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        UIController.Instance.OnTapRateAppButtonEvent += OnTapRateAppButton;
        UIController.Instance.OnTapRateAppCancelButtonEvent += OnTapRateAppCancelButton;
        UIController.Instance.OnTapRateAppBackButtonEvent += OnTapRateAppBackButton;
    }

    void OnDestroy()
    {
        UIController.Instance.OnTapRateAppButtonEvent -= OnTapRateAppButton;
        UIController.Instance.OnTapRateAppCancelButtonEvent -= OnTapRateAppCancelButton;
        UIController.Instance.OnTapRateAppBackButtonEvent -= OnTapRateAppBackButton;
    }

    #region Internal methods

    public void Init()
    {

    }

    public bool CanShowRateAppDialog()
    {
        if (isRateAppCancelled)
        {
            return false;
        }

        DateTime nowDate = DateTime.UtcNow;
        TimeSpan timeSpan;
        if (remindLaterDate != null)
        {
            // Once a reminder exists, time is counted from it instead of from first launch. For
            // example, with a reminder set for 12:03:00, at 12:05:00 seconds is 120. Before the
            // reminder time, the span is negative.
            timeSpan = nowDate - (DateTime)remindLaterDate;
        }
        else
        {
            timeSpan = nowDate - AppData.Instance.firstLaunchDateTime;
        }
        double seconds = timeSpan.TotalSeconds;

        // Both conditions must hold: at least the required number of games, and strictly more
        // seconds than the wait.
        if (AppData.Instance.gamesPlayedCount >= Consts.rateAppWaitForGamesCount && seconds > Consts.rateAppWaitForNextInSeconds)
        {
            return true;
        }

        return false;
    }

    public void Rate()
    {
        string url = null;

        // The Android template is used, with APP_ID replaced by Application.bundleIdentifier.
        url = templateReviewURLAndroid.Replace("APP_ID", Application.bundleIdentifier);

        if (url != null)
        {
            // The flag is set before the page opens, so CanShowRateAppDialog returns false from
            // then on.
            isRateAppCancelled = true;
            Application.OpenURL(url);
        }
    }
    #endregion

    #region Private methods

    private float iOSVersion()
    {
        float version = -1f;

        // SystemInfo.operatingSystem gets 'iPhone OS 7.0.4'
        string systemInfo = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
        // For "iPhone OS 7.0.4", the prefix is stripped and only the first character, 7, is
        // parsed.
        float.TryParse(systemInfo.Substring(0, 1), out version);

        return version;
    }
    #endregion

    #region Listeners

    private void OnTapRateAppButton(GameObject obj)
    {
        Rate();
    }

    private void OnTapRateAppCancelButton(GameObject obj)
    {
        isRateAppCancelled = true;
    }

    private void OnTapRateAppBackButton(GameObject obj)
    {
        // The reminder is stored in UTC, 180 seconds after the tap.
        remindLaterDate = DateTime.UtcNow.AddSeconds(180);
    }
    #endregion
}
