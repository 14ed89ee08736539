using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shows one tint at a time for the active speed pickup; showing one kind hides the other first.
/// </summary>
public class SpeedBoosterVignette : MonoBehaviour {

	// speed booster up and down prefabs transforms
	public Transform speedBoosterUp;
	public Transform speedBoosterDown;

	// speed booster materials
	public Material speedBoosterUpMaterial;
	public Material speedBoosterDownMaterial;

	// renderers from speed vignettes
	private MeshRenderer _speedBoosterUpRenderer;
	private MeshRenderer _speedBoosterDownRenderer;

	// tween sequence
	private Sequence _sequence;

	private void Awake() {
		// get renderers from vignettes
		_speedBoosterUpRenderer = speedBoosterUp.GetComponent<MeshRenderer>();
		_speedBoosterDownRenderer = speedBoosterDown.GetComponent<MeshRenderer>();
	}

	private void Start() {
		// subscribe to events
		Game.Instance.heroes.SpeedBosterUpEnded	+= OnSpeedBosterUpEnded;
		Game.Instance.heroes.SpeedBosterDownEnded += OnSpeedBosterDownEnded;
	}

	private void OnDestroy() {
		// unsubscribe
		Game.Instance.heroes.SpeedBosterUpEnded -= OnSpeedBosterUpEnded;
		Game.Instance.heroes.SpeedBosterDownEnded -= OnSpeedBosterDownEnded;
	}

	public void ShowSpeedBoosterUpVignette() {
		// The two tints share the screen, so the other one is killed and hidden before this one
		// shows.
		if(_speedBoosterDownRenderer.gameObject.activeSelf) {
			// kill speed booster down shader tween if active
			_speedBoosterDownRenderer.DOKill();
			// deactivate speed vignette
			_speedBoosterDownRenderer.gameObject.SetActive(false);
		}

		speedBoosterUp.gameObject.SetActive(true);
		// StartEffect sets full road colour on the shared material, so every renderer using that
		// material changes too.
		StartEffect(_speedBoosterUpRenderer);
	}

	public void ShowSpeedBoosterDownVignette() {
		if(_speedBoosterUpRenderer.gameObject.activeSelf) {
			// kill speed booster up shader tween if active
			_speedBoosterUpRenderer.DOKill();
			// deactivate speed vignette
			_speedBoosterUpRenderer.gameObject.SetActive(false);
		}
		
		speedBoosterDown.gameObject.SetActive(true);
		StartEffect(_speedBoosterDownRenderer);
	}

	/// <summary>
	/// Color comes from the active road material, so the tint follows the current road theme.
	/// </summary>
	private void StartEffect(MeshRenderer renderer) {
		// set shader color
		Color glowColor = MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color;
		renderer.sharedMaterial.color = glowColor;
	}

	/// <summary>
	/// Keeps the road colour but sets alpha to 0, which hides the tint while the object stays
	/// active.
	/// </summary>
	private void StopEffect(MeshRenderer renderer) {
		// set shader color
		Color glowColor = MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color;
		Color finalColor = new Color(glowColor.r, glowColor.g, glowColor.b, 0);
		renderer.sharedMaterial.color = finalColor;
	}

	private void HideVignette(MeshRenderer renderer) {
		renderer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only deactivates the objects; material colour keeps whatever alpha it last had until the
	/// next StartEffect.
	/// </summary>
	public void Reset() {
		// deactivate renderers
		speedBoosterUp.gameObject.SetActive(false);
		speedBoosterDown.gameObject.SetActive(false);
	}

	private void OnSpeedBosterUpEnded() {
		// stop effect
		StopEffect(_speedBoosterUpRenderer);
	}

	private void OnSpeedBosterDownEnded() {
		// stop effect
		StopEffect(_speedBoosterDownRenderer);
	}

}
