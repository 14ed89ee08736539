// Stand-in for the Wwise sound engine (AkSoundEngine): plays nothing; each posted sound event prints one line.
using UnityEngine;

public static class AkSoundEngine
{
    public const int AK_DEFAULT_POOL_ID = -1;

    private static uint _lastBankID;

    public static void PostEvent(string eventName, GameObject gameObject)
    {
        Debug.Log("Sound event: " + eventName);
    }

    /// <summary>Loads nothing; gives a new bank id.</summary>
    public static void LoadBank(string bankName, int memoryPoolId, out uint bankID)
    {
        bankID = ++_lastBankID;
    }
}
