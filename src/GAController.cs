using UnityEngine;

/// <summary>
/// Holds the scene's Google Analytics tracker, through which panels log screens and controllers
/// log events.
/// </summary>
public class GAController : MonoBehaviour
{
    public static GAController Instance;

    public GoogleAnalyticsV4 googleAnalytics;

    private void Awake()
    {
        Instance = this;
    }
}
