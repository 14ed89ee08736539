/*
 * Bundles a game time, a speed and a z value into one object, each set once by the constructor.
 */
using UnityEngine;

public class EventInfoPackage {
	public float gameTime;

	public float speed;

	public float z;

	public EventInfoPackage(float gameTime, float speed, float z) {
		this.gameTime = gameTime;
		this.speed = speed;
		this.z = z;
	}
}
