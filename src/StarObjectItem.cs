using UnityEngine;

/// <summary>
/// One star in a StarObject; its flare is switched off and back on by the parent.
/// </summary>
public class StarObjectItem : MonoBehaviour {

	// flare object inside
	public Transform flare;

}
