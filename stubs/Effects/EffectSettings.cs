// Stand-in for the effects asset's EffectSettings and CollisionInfo: plain and silent (effects draw nothing here).
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
    public void OnCollisionHandler(CollisionInfo collisionInfo) { }
}

public class CollisionInfo { }
