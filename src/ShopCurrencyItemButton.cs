/*
 * Base for shop buttons that carry a price. On first access it finds the "Price" and "Discount"
 * children and the Text under Price/Text by name, then caches them. It also recolors the button
 * label with the selection state. Subclasses use these holders to show or hide pricing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCurrencyItemButton : ShopBaseItemButton 
{
    protected Transform _priceHolder;
    protected Text _priceText;
    protected Transform _discountHolder;

    public Transform priceHolder
    {
        get
        {
            if (_priceHolder == null) {
                _priceHolder = transform.Find("Price");
            }
            return _priceHolder;
        }
        private set {}
    }

    public Text priceText
    {
        get
        {
            if (_priceText == null) {
                // The lookup goes through priceHolder, so the "Price" child is resolved before its
                // "Text" child is searched.
                _priceText = priceHolder.Find("Text").GetComponent<Text>();
            }
            return _priceText;
        }
        private set {}
    }

    public Transform discountHolder
    {
        get
        {
            if (_discountHolder == null) {
                _discountHolder = transform.Find("Discount");
            }
            return _discountHolder;
        }
        private set {}
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);
        if (state == SelectionState.Disabled)
        {
            // buttonText is inherited, and the check skips recoloring when it is not set.
            if (buttonText) buttonText.color = Color.grey;
        }
        else if (state == SelectionState.Pressed)
        {
            if (buttonText) buttonText.color = pressedColor;
        }
        else
        {
            if (buttonText) buttonText.color = Color.white;
        }
    }
}
