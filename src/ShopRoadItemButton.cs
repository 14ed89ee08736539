/*
 * Adds an "Icon" child Image to the material item button and tints it with the selection state
 * alongside the check icon handled by the base class: grey when disabled, pressedColor when
 * pressed and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopRoadItemButton : ShopMaterialItemButton 
{
    protected Image _iconImage;

    public Image iconImage
    {
        get
        {
            if (_iconImage == null) {
                _iconImage = transform.Find("Icon").GetComponent<Image>();
            }
            return _iconImage;
        }
        private set {}
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);
        if (state == SelectionState.Disabled)
        {
            if (iconImage) iconImage.color = Color.grey;
        }
        else if (state == SelectionState.Pressed)
        {
            if (iconImage) iconImage.color = pressedColor;
        }
        else
        {
            if (iconImage) iconImage.color = Color.white;
        }
    }
}
