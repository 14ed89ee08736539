/*
 * Base for shop buttons tied to a material. It holds the item's MaterialInfo and tints the
 * "CheckIcon" child's Image with the selection state: grey when disabled, pressedColor when
 * pressed and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMaterialItemButton : ShopBaseItemButton 
{
    /// <summary>
    /// This public field is assigned from outside and is not read within this class.
    /// </summary>
    public MaterialInfo materialInfo;
    protected Image _checkIconImage;

    public Image checkIconImage
    {
        get
        {
            if (_checkIconImage == null) {
                _checkIconImage = transform.Find("CheckIcon").GetComponent<Image>();
            }
            return _checkIconImage;
        }
        private set {}
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);
        if (state == SelectionState.Disabled)
        {
            if (checkIconImage) checkIconImage.color = Color.grey;
        }
        else if (state == SelectionState.Pressed)
        {
            if (checkIconImage) checkIconImage.color = pressedColor;
        }
        else
        {
            if (checkIconImage) checkIconImage.color = Color.white;
        }
    }
}
