/*
 * Scrolls pooled comets past the heroes and spawns rings of them ahead. Update slides the
 * container toward negative z and maps the heroes' distance from it to 20-unit bands.
 * GenerateComet fills a band from the free list that PoolComet and PushComet maintain. Reset fills
 * the pool on first use and seeds bands 0 to 12.
 */
using UnityEngine;
using System.Collections.Generic;

public class Comets : MonoBehaviour
{
	public Transform container;
	public Transform cometPrefab;
	public Transform heroesTransform;
	public Material material;
	public float speed = 5f;
	
	private Vector3 _position;
	
	private List<Comet> _gameObjects = new List<Comet>();
	private List<Comet> _usedGameObjects = new List<Comet>();
	
	private int _reuseCount = 400;
	
	private int _lastIndex = -1;
	
	private void Awake()
	{
		MaterialsData.Instance.MaterialColorsChanged += OnMaterialColorsChanged;	
		
		_position = Vector3.zero;
	}
	
	private void OnDestroy()
	{
		MaterialsData.Instance.MaterialColorsChanged -= OnMaterialColorsChanged;
	}
	
	private void Update()
	{
		float shear = speed * Time.deltaTime;
		
		_position.z -= shear;
			
		container.position = _position;
		
		// Example: heroes at z 0 and container at -100 give 100 / 20 + 10 = 15. With _lastIndex 12
		// that is past 14, so band 15 is spawned. The +10 keeps spawning about ten bands ahead of
		// the heroes.
		int bandIndex = (int)((heroesTransform.position.z - container.position.z) / 20) + 10;
		
		if (bandIndex > _lastIndex + 2)
		{
			_lastIndex = bandIndex;
			GenerateComet(_lastIndex);
		}
	}
	
	private void OnMaterialColorsChanged()
	{
		Color color = MaterialsData.Instance.ActiveMaterialByType(MaterialType.RoadMaterialType).color;
		// The colour is set on the one material every comet shares, so all of them change at once;
		// alpha is fixed at 0.4.
		material.SetColor("_Color", new Color(color.r, color.g, color.b, 0.4f));
	}

	private Comet GenerateReuseComet()
	{
		GameObject cometObject = (GameObject)Instantiate(cometPrefab.gameObject, new Vector3(0, 0), Quaternion.AngleAxis(20 + Random.Range(-4, 4), Vector3.forward));
		cometObject.transform.parent = container;
		Comet comet = cometObject.GetComponent<Comet>();
		comet.comets = this;
		comet.heroes = Game.Instance.heroes;
		comet.item.GetComponent<MeshRenderer>().sharedMaterial = material;
		
		return comet;
	}
	
	private Comet PoolComet()
	{
		Comet comet;
		
		if (_gameObjects.Count > 0)
		{
			comet = _gameObjects[0];
			_gameObjects.RemoveAt(0);
		}
		else
		{
			// An empty pool still yields a comet: the error is logged and a new one is
			// instantiated.
			Debug.LogError("Need update reuse count for comets (" + _gameObjects.Count + ")");
			comet = GenerateReuseComet();
		}
		
		_usedGameObjects.Add(comet);
		comet.gameObject.SetActive(true);
		return comet;
	}

	public void PushComet(Comet comet)
	{
		comet.gameObject.SetActive(false);
		_usedGameObjects.Remove(comet);
		_gameObjects.Add(comet);
	}
	
	public void GenerateComet(int index)
	{
		// Band centre in container-local z. Each comet lands from 10 below to 9 above it, since
		// the integer Random.Range excludes its upper bound.
		int z = index * 20 + 10;
		
		Vector3 position;
		for (int i = 0; i < 8; i++)
		{
			Comet comet = PoolComet();
			
			position.x = 0;
			position.y = 0;
			position.z = z + Random.Range(-10, 10);
			comet.thisTransform.localPosition = position;
			// Eight comets per band, spread around the forward axis about every 45 degrees with up
			// to 15 degrees of jitter.
			comet.thisTransform.localRotation = Quaternion.AngleAxis(i * 45 + Random.Range(-15, 15), Vector3.forward);
			comet.thisTransform.localScale = Vector3.one;
			
			// The position vector is reused as the item's scale: length 12 to 27, thickness 1 to
			// 2.5.
			position.x = 20 + Random.Range(-8, 8);
			position.y = Random.Range(1f, 2.5f);
			position.z = 1;
			comet.item.transform.localScale = position;
		}
	}
	
	public void Reset()
	{
		foreach(Comet comet in _usedGameObjects)
		{
			comet.gameObject.SetActive(false);
			_gameObjects.Add(comet);
		}
		
		_usedGameObjects.Clear();
		
		// Only the first Reset builds the 400 comets; later resets reuse the ones returned above.
		if (_gameObjects.Count == 0)
		{
			for (int i = 0; i < _reuseCount; i++)
			{
				PushComet(GenerateReuseComet());
			}
		}
		
		_position = Vector3.zero;
		container.position = Vector3.zero;
		
		// Seeds bands 0, 3, 6, 9 and 12, and sets _lastIndex so Update resumes spawning from band
		// 15.
		_lastIndex = 12;
		for (int i = 0; i <= _lastIndex; i+=3)
		{
			GenerateComet(i);
		}
	}
}
