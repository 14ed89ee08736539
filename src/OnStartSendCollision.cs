/*
 * Sends an empty CollisionInfo to the nearest EffectSettings found under an ancestor, on Start and
 * on each later re-enable.
 */
using UnityEngine;

public class OnStartSendCollision : MonoBehaviour
{
    private bool isInitialized;
    private EffectSettings effectSettings;

    private void GetEffectSettingsComponent(Transform tr)
    {
        Transform parent = tr.parent;
        if (parent != null)
        {
            effectSettings = parent.GetComponentInChildren<EffectSettings>();
            if (effectSettings == null)
            {
                // Climbs one parent at a time, searching that parent's whole subtree; the field
                // stays null if no ancestor has one.
                GetEffectSettingsComponent(parent.transform);
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        GetEffectSettingsComponent(transform);
        effectSettings.OnCollisionHandler(new CollisionInfo());
        isInitialized = true;
	}

    void OnEnable()
    {
        // OnEnable runs before the first Start, so the flag skips it until the lookup has run.
        if (isInitialized)
        {
            effectSettings.OnCollisionHandler(new CollisionInfo());
        }
    }
}
