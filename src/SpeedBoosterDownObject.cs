/*
 * A down booster: after the shared flare and explosion step, it shows the booster-down vignette on
 * the main camera.
 */
using UnityEngine;

public class SpeedBoosterDownObject : SpeedBoosterObject 
{
    public override void ShowExplosion()
    {
        base.ShowExplosion();

        SpeedBoosterVignette vignette = Game.Instance.mainCamera.boostersVignette;
        vignette.ShowSpeedBoosterDownVignette();
    }
}
