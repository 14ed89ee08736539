/*
 * The base booster behaviour. Like an obstacle, it hands itself to its parent's Objects component
 * when the hero's score passes its z position. ShowExplosion hides each item's flare and plays its
 * explosion, and Reset turns the flares back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedBoosterObject : MonoBehaviour 
{
	public Material material;

	private Objects _objects;
	public List<SpeedBoosterObjectItem> items = new List<SpeedBoosterObjectItem>();

	public void UpdateReferences()
	{
		_objects = transform.parent.gameObject.GetComponent<Objects>();
	}

	private void Update()
	{
		if(Game.Instance.heroes.isRun)
		{
			if(_objects)
			{
				// The offset is 6, where obstacles use 3: at score 10 the limit is 80 instead of
				// 140, so a booster is pushed only once it lies 60 units further back.
				if((Game.Instance.heroes.score-6)*20>=transform.position.z)
				{
					_objects.PushObject(gameObject);	
				}
			}
		}
	}

    public virtual void ShowExplosion()
    {
        foreach (var item in items)
        {
            // A null item or an unset flare or explosion throws here, and this stops the loop for
            // the remaining items.
            item.flare.gameObject.SetActive(false);
            item.explosion.Play();
        }
    }

	public void Reset()
    {
        foreach (var item in items)
        {
            // Reset re-enables the flares only; an explosion started by ShowExplosion is not
            // stopped.
            item.flare.gameObject.SetActive(true);
        }
	}
}
