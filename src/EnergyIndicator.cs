/*
 * Shows energy as "current/max" and, while below max, a localized countdown to the next energy in
 * mm:ss. It refreshes every half second while enabled and again when the app resumes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyIndicator : MonoBehaviour
{
    public Text energyLabel;
    public Text energyTimeLabel;

    void OnEnable()
    {
        InvokeRepeating("UpdateUI", 0f, 0.5f);
        // The direct call fills both labels in the same frame the indicator is enabled.
        UpdateUI();
    }

    void OnDisable()
    {
        CancelInvoke("UpdateUI");
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app has come back to the foreground, so the countdown is
        // refreshed at once.
        if(pauseStatus == false)
        {
            UpdateUI();
        }
    }

    void UpdateUI()
    {
        EnergyController energyController = EnergyController.Instance;
        
        if(energyController.energy<energyController.maxEnergy)
        {
            if(!energyTimeLabel.gameObject.activeSelf)
            {
                energyTimeLabel.gameObject.SetActive(true);
            }
            double secondsToNextEnergy = energyController.GetSecondsToNextEnergy();
            // The cast applies before dividing, e.g. 125.7 seconds becomes 125, giving 2 minutes
            // and 5 seconds.
            int numberOfMinutes = (int)secondsToNextEnergy / 60;
            int numberOfSeconds = (int)secondsToNextEnergy % 60;
            
            // A negative remaining time shows as 00:00.
            numberOfMinutes = Mathf.Max(0, numberOfMinutes);
            numberOfSeconds = Mathf.Max(0, numberOfSeconds);
            
            energyTimeLabel.text = LocalizationController.Instance.GetTextValue("NEXT ENERGY IN") + ": " + numberOfMinutes.ToString("00") + ":" + numberOfSeconds.ToString("00");
        }
        else
        {
            energyTimeLabel.gameObject.SetActive(false);
        }
        energyLabel.text = energyController.energy.ToString() + "/" + energyController.maxEnergy.ToString();
    }
}
