using UnityEngine;

/// <summary>
/// Base for behaviours that move every frame: caches the transform once in Awake.
/// </summary>
public class GOBehaviour : MonoBehaviour
{
    [HideInInspector]
    public Transform _thisTransform;

    public Transform thisTransform
    {
        get
        {
            return _thisTransform;
        }
    }

    protected virtual void Awake()
    {
        _thisTransform = transform;
    }
}
