/*
 * Shows a one-time purchase of extra maximum energy. Each time the object is enabled, it reads
 * EnergyController.Instance.isAddedAdditionalEnergy and switches between a buyable layout and a
 * purchased one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopIncMaxEnergyButton : ShopCurrencyItemButton 
{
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

    /// <summary>
    /// The check runs on every enable, so the layout reflects the current purchase state whenever
    /// the button becomes active.
    /// </summary>
    protected override void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        // After the extra energy is added, the button stops being interactable, the price and
        // discount are hidden, the check icon is shown and the background sprite is swapped.
        bool enabled = !EnergyController.Instance.isAddedAdditionalEnergy;
        transform.GetComponent<Button>().interactable = enabled;

        priceHolder.gameObject.SetActive(enabled);
        checkIconImage.gameObject.SetActive(!enabled);

        discountHolder.gameObject.SetActive(enabled);

        if (enabled)
        {
            transform.GetComponent<Image>().sprite = (Sprite)Resources.Load("Textures/UI/Shop/Currency/ShopCurrencyItemBuyedBack", typeof(Sprite));
        }
        else
        {
            transform.GetComponent<Image>().sprite = (Sprite)Resources.Load("Textures/UI/Shop/ShopItemBuyedBack", typeof(Sprite));
        }
    }
}
