/*
 * Makes the object drift each frame by a sine offset per axis, scaled by x, y, z and frame time;
 * random phases chosen at Start keep copies out of step.
 */
using UnityEngine;

public class RandomPosition : MonoBehaviour {

	public int fps=30;
	public float x=1.0f;
	public float y=2.0f;
	public float z=3.0f;

	private float phaseX;
	private float phaseY;
	private float phaseZ;

	// Use this for initialization
	void Start () {

		phaseX= Random.Range(0.0f, x); 
		phaseY= Random.Range(0.0f, y); 
		phaseZ= Random.Range(0.0f, z); 
	}
	
	// Update is called once per frame
	void Update () {

		//Random position
		Vector3 pos = new Vector3 (Time.deltaTime * Mathf.Sin (Time.time+phaseX) * x, 
			Time.deltaTime * Mathf.Sin (Time.time+phaseY) * y, Time.deltaTime * Mathf.Sin (Time.time+phaseZ) * z);

		transform.position = transform.position + pos;
	}
}
