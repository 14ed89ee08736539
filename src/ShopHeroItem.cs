/*
 * Exposes a hero preview color as a property. The property reads and writes the Image on this
 * object's first child, which is found once and cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopHeroItem : MonoBehaviour 
{
    private Image _heroColorImage;
    
    public Color color
    {
        get
        {
            return heroColorImage.color;
        }

        set
        {
            heroColorImage.color = value;
        }
    }

    private Image heroColorImage
    {
        get
        {   
            if (_heroColorImage == null) {
                _heroColorImage = gameObject.transform.GetChild(0).GetComponent<Image>();
            }
            return _heroColorImage;
        }
    }
}
