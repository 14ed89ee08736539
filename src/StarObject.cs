using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A star pickup that returns itself to the free pool once the hero has passed it.
/// </summary>
public class StarObject : MonoBehaviour {

	// parent object which has objects for this object
	private Objects _objects;
	// items
	public List<StarObjectItem> items = new List<StarObjectItem>();

	/// <summary>
	/// Must be called after the object is parented under an Objects holder, or Update never
	/// recycles it.
	/// </summary>
	public void UpdateReferences() {
		// update the reference to objects script
		_objects = transform.parent.gameObject.GetComponent<Objects>();
	}

	// Update is called once per frame
	private void Update () {
		// if hero is running and objects is assigned
		if(Game.Instance.heroes.isRun && _objects) {
			// if hero score bigger than object distance with offset
			if((Game.Instance.heroes.score - 3) * 20 >= transform.position.z) {
				// push this object to the list of free objects
				_objects.PushObject(gameObject);
			}
		}
	}

	/// <summary>
	/// Turns every flare back on so a recycled star looks uncollected.
	/// </summary>
	public void Reset() {
		// reset objects transform, material, color, etc...
		foreach(StarObjectItem item in items) {
			// reset flare
			item.flare.gameObject.SetActive(true);
		}
	}

}
