/*
 * Keeps a refill-energy button up to date by rerunning UpdateUI once a second while the button is
 * enabled. It reads energy and refill cost from EnergyController and the spark balance from
 * AppData.Instance.sparkCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopRefillEnergyButton : ShopCurrencyItemButton
{
    protected override void OnEnable()
    {
        InvokeRepeating("UpdateUI", 0f, 1f);
        UpdateUI();
    }

    protected override void OnDisable()
    {
        CancelInvoke("UpdateUI");
    }

    private void UpdateUI()
    {
        EnergyController energyController = EnergyController.Instance;
        int counterRefill = energyController.GetCountRefillEnergy();
        int costRefill = energyController.GetCostRefillEnergy();
        
        // The button is disabled when energy is full, the cost is zero or the player has fewer
        // sparks than the cost. In that case the label falls back to a single-energy refill at its
        // price.
        if (energyController.energy >= energyController.maxEnergy || costRefill == 0 || costRefill > AppData.Instance.sparkCount)
        {
            interactable = false;
            counterRefill = 1;
            costRefill = Consts.costRefillOneEnergy;
        }
        else
        {
            priceText.text = costRefill.ToString();
            interactable = true;
            // Clamps the count to 1..maxEnergy and the cost to the price of one to maxEnergy
            // refills. For example, maxEnergy 5 and costRefillOneEnergy 10 keep the cost within
            // 10..50.
            counterRefill = Mathf.Clamp(counterRefill, 1, energyController.maxEnergy);
            costRefill = Mathf.Clamp(costRefill, Consts.costRefillOneEnergy, energyController.maxEnergy * Consts.costRefillOneEnergy);
        }

        string btnText = string.Empty;
        if (counterRefill > 1)
        {
            // The plural text has "%I" replaced with the number of energies to refill.
            btnText = LocalizationController.Instance.GetTextValue("REFILL ENERGIES").Replace("%I", counterRefill.ToString());
        }
        else
        {
            btnText = LocalizationController.Instance.GetTextValue("REFILL ENERGY");
        }

        buttonText.text = btnText;
        priceText.text = costRefill.ToString() + " " + LocalizationController.Instance.GetTextValue("SPARKS");
    }
}
