using System;
using UnityEngine;

/// <summary>
/// Energy for games. Each game costs energy; one comes back every Consts.waitFillOneEnergySeconds up
/// to the maximum, also while the game is closed. The shop refills it for sparks, and a purchase
/// raises the maximum once.
/// </summary>
public class EnergyController : MonoBehaviour
{
    private const string energyKey = "energyKey";
    private const string lastEnergyDateKey = "lastEnergyDateKey";
    private const string additionalEnergyKey = "additionalEnergyKey";

    public static EnergyController Instance;

    private int? _energy;
    private bool? _isAddedAdditionalEnergy;
    private DateTime? _lastEnergyDateTime;

    /// <summary>
    /// A new player starts with full energy. The setter saves at once, and starts the refill clock
    /// when energy drops below the maximum.
    /// </summary>
    public int energy
    {
        get
        {
            if (!_energy.HasValue)
            {
                if (SPlayerPrefs.HasKey(energyKey))
                {
                    _energy = SPlayerPrefs.GetInt(energyKey);
                }
                else
                {
                    _energy = maxEnergy;
                }
            }
            return _energy.Value;
        }
        set
        {
            if (energy >= maxEnergy && value < maxEnergy)
            {
                lastEnergyDateTime = DateTime.UtcNow;
            }

            _energy = value;
            SPlayerPrefs.SetInt(energyKey, _energy.Value);
            SPlayerPrefs.Save();
        }
    }

    public int maxEnergy
    {
        get
        {
            return isAddedAdditionalEnergy ? Consts.additionalStartEnergyCount : Consts.baseEnergyCount;
        }
    }

    public bool isAddedAdditionalEnergy
    {
        get
        {
            if (!_isAddedAdditionalEnergy.HasValue)
            {
                _isAddedAdditionalEnergy = SPlayerPrefs.HasKey(additionalEnergyKey) && SPlayerPrefs.GetInt(additionalEnergyKey) == 1;
            }
            return _isAddedAdditionalEnergy.Value;
        }
        private set
        {
            _isAddedAdditionalEnergy = value;
            SPlayerPrefs.SetInt(additionalEnergyKey, _isAddedAdditionalEnergy.Value ? 1 : 0);
            SPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// When the refill clock last started, kept in RFC1123 ("R") form like the other dates.
    /// </summary>
    private DateTime lastEnergyDateTime
    {
        get
        {
            if (!_lastEnergyDateTime.HasValue)
            {
                string lastEnergyValue = SPlayerPrefs.GetString(lastEnergyDateKey, string.Empty);
                if (!String.IsNullOrEmpty(lastEnergyValue))
                {
                    _lastEnergyDateTime = Convert.ToDateTime(lastEnergyValue).ToUniversalTime();
                }
                else
                {
                    _lastEnergyDateTime = DateTime.UtcNow;
                }
            }
            return _lastEnergyDateTime.Value;
        }
        set
        {
            _lastEnergyDateTime = value;
            SPlayerPrefs.SetString(lastEnergyDateKey, _lastEnergyDateTime.Value.ToUniversalTime().ToString("R"));
            SPlayerPrefs.Save();
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        UIController.Instance.OnTapShopRefillEnergyButtonEvent += OnTapShopRefillEnergyButton;
    }

    private void OnDestroy()
    {
        UIController.Instance.OnTapShopRefillEnergyButtonEvent -= OnTapShopRefillEnergyButton;
    }

    public void Init()
    {
        RefillEnergyByTime();
    }

    private void Update()
    {
        RefillEnergyByTime();
    }

    /// <summary>
    /// Adds one energy for every full wait since the clock started, and moves the clock on by those
    /// waits, so the part of a wait already passed is kept.
    /// </summary>
    private void RefillEnergyByTime()
    {
        if (energy >= maxEnergy)
        {
            return;
        }

        int count = (int)((DateTime.UtcNow - lastEnergyDateTime).TotalSeconds / Consts.waitFillOneEnergySeconds);
        if (count > 0)
        {
            lastEnergyDateTime = lastEnergyDateTime.AddSeconds(count * Consts.waitFillOneEnergySeconds);
            energy = Mathf.Min(energy + count, maxEnergy);
        }
    }

    public double GetSecondsToNextEnergy()
    {
        return Consts.waitFillOneEnergySeconds - (DateTime.UtcNow - lastEnergyDateTime).TotalSeconds;
    }

    public bool TryStartSinglePlayer()
    {
        return TrySpendEnergy(Consts.costSinglePlayerGameInEnergy);
    }

    public bool TryStartMultiPlayer()
    {
        return TrySpendEnergy(Consts.costMultiPlayerGameInEnergy);
    }

    private bool TrySpendEnergy(int cost)
    {
        if (energy < cost)
        {
            return false;
        }

        energy -= cost;
        return true;
    }

    public void ReturnEnergyForCancelMP()
    {
        energy += Consts.costMultiPlayerGameInEnergy;
    }

    /// <summary>
    /// The one-time purchase: the maximum rises to Consts.additionalStartEnergyCount and the extra
    /// energies are given at once.
    /// </summary>
    public void BuyAdditionalEnergy()
    {
        isAddedAdditionalEnergy = true;
        energy += Consts.additionalEnergyCount;
    }

    public int GetCountRefillEnergy()
    {
        return maxEnergy - energy;
    }

    public int GetCostRefillEnergy()
    {
        return GetCountRefillEnergy() * Consts.costRefillOneEnergy;
    }

    private void OnTapShopRefillEnergyButton(GameObject go)
    {
        int cost = GetCostRefillEnergy();
        if (cost > 0 && cost <= AppData.Instance.sparkCount)
        {
            AppData.Instance.sparkCount -= cost;
            energy = maxEnergy;
        }
    }
}
