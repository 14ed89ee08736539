/*
 * Picks the active language at startup and from the options buttons, and relays the localization
 * manager's change notice as its own LanguageChanged event. The chosen code is kept in player
 * prefs. Init runs CheckDefaultLanguage, and GetTextValue gives other controllers their strings
 * from the same manager.
 */
using UnityEngine;

public class LocalizationController : MonoBehaviour
{
	private const string languageCodeKey = "languageCodeKey";

	public static LocalizationController Instance;

	private string _languageCode;
	/// <summary>
	/// Null only means prefs have not been read yet; an empty string means no language was ever
	/// stored.
	/// </summary>
	public string languageCode
	{
		get {
			if (_languageCode == null) {
				if (SPlayerPrefs.HasKey (languageCodeKey)) {
					_languageCode = SPlayerPrefs.GetString (languageCodeKey);
				} else {
					_languageCode = string.Empty;
				}
			}

			return _languageCode;
		}
		// Every set writes and saves the code to prefs at once.
		set {
			_languageCode = value;

			SPlayerPrefs.SetString (languageCodeKey, _languageCode);
			SPlayerPrefs.Save ();
		}
	}

	public event LanguageChangedEvent LanguageChanged;

	public delegate void LanguageChangedEvent ();

	private void Awake ()
	{
		Instance = this;
	}

    public void Init ()
	{
		CheckDefaultLanguage ();
	}

	/// <summary>
	/// Re-raises LanguageChanged without switching language, so listeners refresh their text.
	/// </summary>
	public void ResetLanguage()
	{
		OnLanguageChanged (SmartLocalization.LanguageManager.Instance);
	}

	private void Start ()
	{
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;

		UIController.Instance.OnTapOptionsEnglishButtonEvent += OnTapOptionsEnglishButton;
		UIController.Instance.OnTapOptionsRussianButtonEvent += OnTapOptionsRussianButton;
        UIController.Instance.OnTapOptionsItalianButtonEvent += OnTapOptionsItalianButton;
    }

	private void OnDestroy ()
	{
		if (SmartLocalization.LanguageManager.HasInstance) {
			SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
		}

		UIController.Instance.OnTapOptionsEnglishButtonEvent -= OnTapOptionsEnglishButton;
		UIController.Instance.OnTapOptionsRussianButtonEvent -= OnTapOptionsRussianButton;
        UIController.Instance.OnTapOptionsItalianButtonEvent -= OnTapOptionsItalianButton;
    }

	/// <summary>
	/// The device language wins only when no code is stored and the device culture is supported. A
	/// stored, supported code comes next, and English is the fallback. For example, a stored ru
	/// with an unsupported device culture selects ru.
	/// </summary>
	private void CheckDefaultLanguage ()
	{
		SmartLocalization.LanguageManager lm = SmartLocalization.LanguageManager.Instance;
		SmartLocalization.SmartCultureInfo deviceCultureInfo = lm.GetDeviceCultureIfSupported ();
		if (languageCode == string.Empty && deviceCultureInfo != null && lm.IsCultureSupported (deviceCultureInfo.languageCode)) {
			lm.ChangeLanguage (deviceCultureInfo.languageCode);
		} else if (lm.IsCultureSupported (languageCode)) {
			lm.ChangeLanguage (languageCode);
		} else {
			lm.ChangeLanguage ("en");
		}
    }

	/// <summary>
	/// A missing key logs a warning and returns an empty string rather than null, so callers such
	/// as the text effects get empty text.
	/// </summary>
	public string GetTextValue (string key)
	{
		SmartLocalization.LanguageManager languageManager = SmartLocalization.LanguageManager.Instance;

		string textValue = null;
		if (languageManager.HasKey (key)) {
			textValue = languageManager.GetTextValue (key);
		}

		if (textValue != null) {
			return textValue;
		} else {
			Debug.LogWarning ("CHECK LOCALIZATION FOR KEY: " + key);
			return string.Empty;
		}
	}

    private void OnLanguageChanged (SmartLocalization.LanguageManager languageManager)
	{
		if (LanguageChanged != null) {
			LanguageChanged ();
		}
	}

	/// <summary>
	/// Each language button stores its code before switching, so the next CheckDefaultLanguage
	/// prefers that supported code over the device culture.
	/// </summary>
	private void OnTapOptionsEnglishButton (GameObject obj)
	{
		languageCode = "en";
		SmartLocalization.LanguageManager.Instance.ChangeLanguage (languageCode);
	}

	private void OnTapOptionsRussianButton (GameObject obj)
	{
		languageCode = "ru";
		SmartLocalization.LanguageManager.Instance.ChangeLanguage (languageCode);
	}


    private void OnTapOptionsItalianButton(GameObject obj)
    {
        languageCode = "it";
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(languageCode);

    }
    
}
