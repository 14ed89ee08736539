/*
 * Checks itself after one second and then at random intervals of 0.5 to 1.5 seconds, and passes
 * itself to comets.PushComet once (heroes.score - 3) * 20 reaches its world z position.
 */
using UnityEngine;

public class Comet : GOBehaviour
{
    public Transform item;

	public Comets comets;
    public Heroes heroes;

	float _updateRatio = 1;
	float _updateValue;

	Vector3 _position;

	protected override void Awake()
	{
		base.Awake();
		_position = thisTransform.localPosition;
		// The integer overload of Random.Range excludes its maximum, so x lands between -20 and
		// -11.
		item.localPosition = new Vector3(UnityEngine.Random.Range(-20, -10), item.localPosition.y, item.localPosition.z);
	}

	private void Update()
	{
		_updateValue += Time.deltaTime;
		if (_updateValue >= _updateRatio)
		{
			_updateValue = 0;
			_updateRatio = UnityEngine.Random.Range(0.5f, 1.5f);
            if ((heroes.score - 3) * 20 >= thisTransform.position.z)
            {
                comets.PushComet(this);
                return;
            }
		}
	}
}
