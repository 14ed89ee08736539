/*
 * Holds the explosion particle system and the flare transform that SpeedBoosterObject switches for
 * each of its items.
 */
using UnityEngine;

public class SpeedBoosterObjectItem : MonoBehaviour
{
	public ParticleSystem explosion;
    public Transform flare;
}
