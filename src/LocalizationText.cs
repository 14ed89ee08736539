/*
 * Keeps the Text on the same object set to the localized value of key, refreshing on Awake, on
 * language change and whenever key is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizationText : MonoBehaviour
{

    [SerializeField]
    private string _key;
    public string key
    {
        get
        {
            return _key;
        }
        set
        {
            _key = value;
            OnKeyChanged();
        }
    }

    private Text _textLabel;

    void Awake()
    {
        _textLabel = GetComponent<Text>();
        // The label is filled before subscribing, so it is correct even if the language never
        // changes.
        OnLanguageChanged();

        LocalizationController.Instance.LanguageChanged += OnLanguageChanged;
    }

    void OnDestroy()
    {
        LocalizationController.Instance.LanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged()
    {
        UpdateLabel();
    }

    void OnKeyChanged()
    {
        UpdateLabel();
    }

    void UpdateLabel()
    {
        // The null check covers key being set before Awake has cached the Text.
        if(_textLabel!=null)
        {
            _textLabel.text = LocalizationController.Instance.GetTextValue(key);
        }
    }
}
