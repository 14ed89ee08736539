/*
 * An up booster: after the shared flare and explosion step, it shows the booster-up vignette on
 * the main camera.
 */
using UnityEngine;

public class SpeedBoosterUpObject : SpeedBoosterObject 
{
    public override void ShowExplosion()
    {
        base.ShowExplosion();

        SpeedBoosterVignette vignette = Game.Instance.mainCamera.boostersVignette;
        vignette.ShowSpeedBoosterUpVignette();
    }
}
