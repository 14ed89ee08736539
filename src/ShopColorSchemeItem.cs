/*
 * Exposes the two colors of a shop swatch by reading and writing the Image on this object's first
 * and second child. Each Image is found on first access and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopColorSchemeItem : MonoBehaviour 
{
    private Image _mainColorImage;
    private Image _obstacleColorImage;
    
    public Color mainColor
    {
        get
        {
            return mainColorImage.color;
        }

        set
        {
            mainColorImage.color = value;
        }
    }

    public Color obstacleColor
    {
        get
        {
            return obstacleColorImage.color;
        }

        set
        {
            obstacleColorImage.color = value;
        }
    }

    private Image mainColorImage
    {
        get
        {   
            // Child order matters. Index 0 backs mainColor and index 1 backs obstacleColor, so
            // reordering the children swaps the two colors.
            if (_mainColorImage == null) {
                _mainColorImage = gameObject.transform.GetChild(0).GetComponent<Image>();
            }
            return _mainColorImage;
        }
    }

    private Image obstacleColorImage
    {
        get
        {   
            if (_obstacleColorImage == null) {
                _obstacleColorImage = gameObject.transform.GetChild(1).GetComponent<Image>();
            }
            return _obstacleColorImage;
        }
    }
}
