/*
 * Extends the material item button so that the child named "ColorSchemeItem" is tinted with the
 * button's selection state: grey when disabled, pressedColor when pressed and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopColorSchemeItemButton : ShopMaterialItemButton 
{
    protected ShopColorSchemeItem _colorSchemeItem;

    public ShopColorSchemeItem colorSchemeItem
    {
        get
        {
            if (_colorSchemeItem == null) {
                _colorSchemeItem = transform.Find("ColorSchemeItem").GetComponent<ShopColorSchemeItem>();
            }
            return _colorSchemeItem;
        }
        // The setter discards its value, so the cached reference comes only from the lookup in the
        // getter.
        private set {}
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        // The base class recolors the check icon first, and this method then tints the swatch
        // background.
        base.DoStateTransition(state, instant);
        if (state == SelectionState.Disabled)
        {
            if (colorSchemeItem) colorSchemeItem.GetComponent<Image>().color = Color.grey;
        }
        else if (state == SelectionState.Pressed)
        {
            if (colorSchemeItem) colorSchemeItem.GetComponent<Image>().color = pressedColor;
        }
        else
        {
            if (colorSchemeItem) colorSchemeItem.GetComponent<Image>().color = Color.white;
        }
    }
}
