using UnityEngine;

public class RandomPosition : MonoBehaviour {

	public int fps=30;
	public float x=1.0f;
	public float y=2.0f;
	public float z=3.0f;

	private float rangeX;
	private float rangeY;
	private float rangeZ;

	// Use this for initialization
	void Start () {

		// Random phase per axis, so objects using this drift out of step.
		rangeX= Random.Range(0.0f, x); 
		rangeY= Random.Range(0.0f, y); 
		rangeZ= Random.Range(0.0f, z); 
	}
	
	// Update is called once per frame
	void Update () {

		//Random position
		Vector3 pos = new Vector3 (Time.deltaTime * Mathf.Sin (Time.time+rangeX) * x, 
			Time.deltaTime * Mathf.Sin (Time.time+rangeY) * y, Time.deltaTime * Mathf.Sin (Time.time+rangeZ) * z);

		transform.position = transform.position + pos;
	}
}
