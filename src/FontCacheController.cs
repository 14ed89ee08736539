using UnityEngine;

/// <summary>
/// Singleton that Game.Start initialises with the other controllers.
/// </summary>
public class FontCacheController : MonoBehaviour
{
    public static FontCacheController Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {

    }
}
