/*
 * Tints the Image on the child named "HeroItem" to follow the button's selection state. This runs
 * after the base class has handled the check icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopHeroItemButton : ShopMaterialItemButton 
{
    protected ShopHeroItem _heroItem;

    public ShopHeroItem heroItem
    {
        get
        {
            if (_heroItem == null) {
                _heroItem = transform.Find("HeroItem").GetComponent<ShopHeroItem>();
            }
            return _heroItem;
        }
        private set {}
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);
        if (state == SelectionState.Disabled)
        {
            // heroItem is resolved lazily on the first transition that reaches one of these
            // branches.
            heroItem.GetComponent<Image>().color = Color.grey;
        }
        else if (state == SelectionState.Pressed)
        {
            heroItem.GetComponent<Image>().color = pressedColor;
        }
        else
        {
            heroItem.GetComponent<Image>().color = Color.white;
        }
    }
}
