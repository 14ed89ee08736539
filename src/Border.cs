using UnityEngine;

public class Border : MonoBehaviour {

	// border material
	public Material material;
	// border faces
	public Transform[] faces = new Transform[8];

	private void Awake() {
		// subscribe for the event about changing color of colored objects
		MaterialsData.Instance.MaterialColorsChanged += OnMaterialColorsChanged;
	}

	private void OnDestroy() {
		// unsubscribe
		MaterialsData.Instance.MaterialColorsChanged -= OnMaterialColorsChanged;
	}
	
	/// <summary>
	/// Border uses the border material of the active road theme, tinted with the road colour.
	/// </summary>
	private void OnMaterialColorsChanged() {
		// get the road material
		material = (MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType) as RoadMaterialInfo).borderMaterial;

		// set the material color to the border
		material.SetColor("_Color", MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color);

		// assign the road material to this border faces
		foreach(Transform face in faces) {
			// Setting .material gives each face its own copy, so later changes to the shared asset
			// do not reach faces.
			face.GetComponent<Renderer>().material = material;
		}
	}
}
