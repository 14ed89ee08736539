/*
 * Drives one obstacle. While the hero runs, it hands itself to the parent's Objects component
 * through PushObject once a score-based limit reaches its z position. It also retints its
 * material's _TintColor whenever MaterialsData reports that the colors have changed.
 * UpdateReferences has to run after parenting, or Update never pushes.
 */
using UnityEngine;
using DG.Tweening;

public class ObstacleObject : MonoBehaviour 
{

	public Material material;
	
	private Objects _objects;

	/// <summary>
	/// Subscribing here and unsubscribing in OnDestroy keeps the MaterialsData singleton from
	/// calling back into a destroyed object.
	/// </summary>
	private void Awake()
	{
		MaterialsData.Instance.MaterialColorsChanged += OnMaterialColorsChanged;
	}

	private void OnDestroy()
	{
		MaterialsData.Instance.MaterialColorsChanged -= OnMaterialColorsChanged;
	}
		
	public void UpdateReferences()
	{
		// A missing parent throws here, and until this runs _objects is null and Update does
		// nothing.
		_objects = transform.parent.gameObject.GetComponent<Objects>();
	}

	private void Update()
	{
		if(Game.Instance.heroes.isRun)
		{
			if(_objects)
			{
				// Example: at score 10 the limit is (10-3)*20 = 140, so an obstacle at z 140 or
				// less is pushed.
				if((Game.Instance.heroes.score-3)*20>=transform.position.z)
				{
					_objects.PushObject(gameObject);	
				}
			}
		}
	}

	private void OnMaterialColorsChanged()
	{
		// The tint is written to the Material asset itself, so every renderer that uses this
		// Material changes color.
		material.SetColor("_TintColor", (MaterialsData.Instance.ActiveMaterialByType(MaterialType.ColorSchemeMaterialType) as ColorSchemeMaterialInfo).obstacleColor);
	}

	public void Reset()
	{

	}
}
