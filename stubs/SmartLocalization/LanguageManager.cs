// Stand-in for SmartLocalization: a small working replacement reading Resources/Localization/<code> files of KEY=text lines.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
    }

    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        /// <summary>
        /// Only these three codes are ever supported, whatever files lie under Resources;
        /// SmartLocalization builds its list from the languages created in the project.
        /// </summary>
        private static readonly string[] SupportedCodes = { "en", "ru", "it" };
        private static LanguageManager _instance;

        static LanguageManager()
        {
            Engine.SceneReset += () => _instance = null;
        }

        /// <summary>Created on first use with English loaded; dropped when a new scene starts.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LanguageManager();
                    _instance.Load("en");
                }
                return _instance;
            }
        }

        public static bool HasInstance { get { return _instance != null; } }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode)) return;
            if (OnChangeLanguage != null) OnChangeLanguage(this);
        }

        public bool IsCultureSupported(string languageCode)
        {
            return System.Array.IndexOf(SupportedCodes, languageCode) >= 0;
        }

        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return IsCultureSupported(code) ? new SmartCultureInfo(code) : null;
        }

        public bool HasKey(string key) { return key != null && _texts.ContainsKey(key); }

        public string GetTextValue(string key)
        {
            string text;
            return key != null && _texts.TryGetValue(key, out text) ? text : null;
        }

        /// <summary>Reads Localization/&lt;code&gt;: one KEY=text a line, split at the first '='; "\n" stands for a newline.</summary>
        private bool Load(string languageCode)
        {
            TextAsset asset = IsCultureSupported(languageCode) ? Resources.Load<TextAsset>("Localization/" + languageCode) : null;
            if (asset == null)
            {
                Debug.LogWarning("Language not available: " + languageCode);
                return false;
            }
            var texts = new Dictionary<string, string>();
            foreach (string rawLine in asset.text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                int split = line.IndexOf('=');
                if (split <= 0) continue;
                texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
            }
            _texts = texts;
            return true;
        }
    }
}
