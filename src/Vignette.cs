using UnityEngine;

/// <summary>
/// Holds a material but does nothing at runtime.
/// </summary>
public class Vignette : MonoBehaviour {

	// vignette material
	public Material material;

	// Use this for initialization
	private void Start() {

	}

	// deinitialization
	private void OnDestroy() {

	}

	// callback on the heroes life changed
	private void OnHeroesLifeChanged() {

	}
}
