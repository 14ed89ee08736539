/*
 * Shop menu entry that marks itself as current or not. When current, the "CurrentIcon" child is
 * shown and the entry's Image is white. Otherwise the icon is hidden and the Image is dimmed to
 * light grey. Setting isCurrent applies the look immediately.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuItem : MonoBehaviour 
{
    [SerializeField]
    private bool _isCurrent;
    public GameObject content;
    private GameObject _currentIcon;
    private Image _image;

    public bool isCurrent
    {
        get
        {
            return _isCurrent;
        }

        set
        {
            _isCurrent = value;
            if (value)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }
    }

    public GameObject currentIcon
    {
        get
        {
            if (_currentIcon == null) {
                _currentIcon = transform.Find("CurrentIcon").gameObject;
            }
            return _currentIcon;
        }
        private set {}
    }

    public Image image
    {
        get
        {   
            if (_image == null) {
                _image = transform.GetComponent<Image>();
            }
            return _image;
        }
        private set {}
    }

    /// <summary>
    /// The serialized _isCurrent is set without going through the property setter, so its initial
    /// look is only applied here.
    /// </summary>
    private void Start()
    {
        if (isCurrent)
        {
            Activate();
        }
        else
        {
            Deactivate();
        }
    }

    private void Activate()
    {
        currentIcon.SetActive(true);
        image.color = Color.white;
    }

    private void Deactivate()
    {
        currentIcon.SetActive(false);
        image.color = new Color(0.769F, 0.769F, 0.769F);
    }
}
