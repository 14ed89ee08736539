/*
 * Drives one hero's particle effects and reports its trigger contacts. OnTriggerEnter ignores
 * contacts while the group is defeated or not accelerating. Otherwise it identifies the touched
 * item by its component type and passes the object two parents above it to Heroes.OnCollided. It
 * then plays the matching effect on itself and on the Hero in its hero field. Speed boosters
 * recolour the explosion materials at once. When Heroes raises a booster-ended event,
 * HideSpeedEffect tweens them back to the active hero material, but only if this hero still shows
 * that booster. Reset undoes what ShowExplode switched off.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pairs a hero with the object it collided with.
/// </summary>
public struct HeroCollideEvent<T>
{
	public Hero hero;
	public T target;

	public HeroCollideEvent(Hero hero, T target)
	{
		this.hero = hero;
		this.target = target;
	}
}

public class Hero : MonoBehaviour
{
	/// <summary>
	/// Another Hero on which each contact effect triggered here is also played.
	/// </summary>
	public Hero hero;
	
	public ParticleSystem[] collectTrailPS = new ParticleSystem[2];
	public ParticleSystem explodePS;
	public ParticleSystem explodeParticlePS;
	public ParticleSystem trailPS;
	public ParticleSystem collectPS;
	public ParticleSystem collideObstaclePS;
	
	public Material explosionMaterial;
	public Material explosionParticlesMaterial;
	
	public ParticleSystem[] paticleSystems;
	
	private HeroMaterialInfo _speedUpMaterialInfo;
	private HeroMaterialInfo _speedDownMaterialInfo;
	
	private Tween tweenExplosionTint;
	private Tween tweenExplosionParticlesTint;
	private Tween tweenExplosionParticlesCore;

	public float collectRotateSpeed
	{
		get
		{
			return _collectRotateSpeed;
		}
		set
		{
			// Anything below 0.9, negatives included, becomes 0, so the decay in Update ends at
			// exactly 0.
			_collectRotateSpeed = (value < 0.9f) ? 0 : value;
		}
	}
	
	private float _collectRotateSpeed;
	
	enum BoosterStatus{
		None, 
		SpeedUp, 
		SpeedDown 
	};
	
	/// <summary>
	/// Which booster tint is showing; booster-ended events restore colours only when it matches.
	/// </summary>
	private BoosterStatus _boosterStatus;
	
	private void Awake()
	{
		MaterialsData.Instance.MaterialColorsChanged += OnMaterialColorsChanged;
		
		// Fixed colour sets for the booster tints; only explosionColor, trailTintColor and
		// trailCoreColor are read in this class.
		_speedUpMaterialInfo = new HeroMaterialInfo()
		{
			name = "speedUpMaterialInfo",
			type = MaterialType.HeroMaterialType,
			color = Consts.speedUpMaterialColor,
			ballPerpendicularColor = new Color(27/255f, 136/255f, 36/255f, 140/255f),
			explosionColor = new Color(0f, 210/255f, 2/255f, 140/255f),
			trailTintColor = new Color(19/255f, 1f, 50/255f),
			trailCoreColor = new Color(179/255f, 1f, 127/255f)
		};

		_speedDownMaterialInfo = new HeroMaterialInfo()
		{
			name = "speedDownMaterialInfo",
			type = MaterialType.HeroMaterialType,
			color = Consts.speedDownMaterialColor,
			ballPerpendicularColor = new Color(1f, 87/255f, 87/255f, 40/255f),
			explosionColor = new Color(1f, 99/255f, 99/255f, 140/255f),
			trailTintColor = new Color(249/255f, 20/255f, 20/255f),
			trailCoreColor = new Color(1f, 46/255f, 46/255f, 160/255f)
		};
	}
	
	private void Start()
	{
		Game.Instance.heroes.SpeedBosterUpEnded += OnSpeedBosterUpEnded;
		Game.Instance.heroes.SpeedBosterDownEnded += OnSpeedBosterDownEnded;
	}
	
	private void OnDestroy()
	{
		MaterialsData.Instance.MaterialColorsChanged -= OnMaterialColorsChanged;	
		
		Game.Instance.heroes.SpeedBosterUpEnded -= OnSpeedBosterUpEnded;
		Game.Instance.heroes.SpeedBosterDownEnded -= OnSpeedBosterDownEnded;
	}

	
	private void OnTriggerEnter(Collider other)
	{
		Heroes heroes = Game.Instance.heroes;
		
		// No pickups or hits register after defeat or once the group has stopped accelerating.
		if (heroes.isDefeat || heroes.isAccelerating == false) return;
		
		if (other.GetComponent<StarObjectItem>())
		{
			other.GetComponent<StarObjectItem>().flare.gameObject.SetActive(false);
			// Items sit two levels below their owning object, hence parent.parent; the star's
			// flare is hidden at once.
			heroes.OnCollided(new CollideHeroesEventArgs<StarObject>(heroes, other.transform.parent.parent.GetComponent<StarObject>()));
			
			ShowCollectEffect();
			hero.ShowCollectEffect();
		}
		else if (other.GetComponent<ObstacleObjectItem>())
		{
			heroes.OnCollided(new CollideHeroesEventArgs<ObstacleObject>(heroes, other.transform.parent.parent.GetComponent<ObstacleObject>()));
			
			// In single player Heroes sets life to -1 on this hit and both heroes explode; in
			// multiplayer the hit only slows the group and a spark plays.
			if (!GameplayController.Instance.isMultiplayerGame)
			{
				ShowExplode();
				hero.ShowExplode();
			}
			else
			{
				ShowCollideObstacleSpark();
				hero.ShowCollideObstacleSpark();
			}
		}
		else if (other.GetComponent<SpeedBoosterUpObjectItem>())
		{
			heroes.OnCollided(new CollideHeroesEventArgs<SpeedBoosterObject>(heroes, other.transform.parent.parent.GetComponent<SpeedBoosterObject>()));
			
			ShowSpeedUpEffect();
			hero.ShowSpeedUpEffect();
		}
		else if (other.GetComponent<SpeedBoosterDownObjectItem>())
		{
			heroes.OnCollided(new CollideHeroesEventArgs<SpeedBoosterObject>(heroes, other.transform.parent.parent.GetComponent<SpeedBoosterObject>()));
			
			ShowSpeedDownEffect();
			hero.ShowSpeedDownEffect();
		}
	}
	
	private void Update()
	{
		if (_collectRotateSpeed > 0)
		{
			// Decays 100 per second; after ShowCollectEffect sets 200 it reaches 0 in about two
			// seconds.
			collectRotateSpeed -= 100 * Time.deltaTime;
		}
	}

	private void StopSpeedEffects()
	{
		// Killing pending fade tweens stops a HideSpeedEffect fade from overwriting a newly
		// applied booster tint.
		if (tweenExplosionTint != null && tweenExplosionTint.IsActive())
		{
			tweenExplosionTint.Kill();			
		}
		if (tweenExplosionParticlesTint != null && tweenExplosionParticlesTint.IsActive())
		{
			tweenExplosionParticlesTint.Kill();			
		}
		if (tweenExplosionParticlesCore != null && tweenExplosionParticlesCore.IsActive())
		{
			tweenExplosionParticlesCore.Kill();			
		}
	}
	
	public void ShowSpeedUpEffect()
	{
		StopSpeedEffects();
		
		// These calls change the material objects themselves, so every renderer using them is
		// recoloured.
		explosionMaterial.SetColor("_TintColor", _speedUpMaterialInfo.explosionColor);
		explosionParticlesMaterial.SetColor("_TintColor", _speedUpMaterialInfo.trailTintColor);
		explosionParticlesMaterial.SetColor("_CoreColor", _speedUpMaterialInfo.trailCoreColor);
		
		_boosterStatus = BoosterStatus.SpeedUp;
	}
	
	public void ShowSpeedDownEffect()
	{
		StopSpeedEffects();
		
		explosionMaterial.SetColor("_TintColor", _speedDownMaterialInfo.explosionColor);
		explosionParticlesMaterial.SetColor("_TintColor", _speedDownMaterialInfo.trailTintColor);
		explosionParticlesMaterial.SetColor("_CoreColor", _speedDownMaterialInfo.trailCoreColor);
		
		_boosterStatus = BoosterStatus.SpeedDown;
	}
	
	private void HideSpeedEffect()
	{
		StopSpeedEffects();
		
		// The as cast needs the active hero material to be a HeroMaterialInfo; the tweens fade to
		// its colours over Consts.speedBoosterHideEffectDuration.
		HeroMaterialInfo heroMaterialInfo = MaterialsData.Instance.ActiveMaterialByType(MaterialType.HeroMaterialType) as HeroMaterialInfo;
		
		tweenExplosionTint = explosionMaterial.DOColor(heroMaterialInfo.explosionColor, "_TintColor", Consts.speedBoosterHideEffectDuration).SetEase(Ease.OutSine);
		tweenExplosionParticlesTint = explosionParticlesMaterial.DOColor(heroMaterialInfo.trailTintColor, "_TintColor", Consts.speedBoosterHideEffectDuration).SetEase(Ease.OutSine);
		tweenExplosionParticlesCore = explosionParticlesMaterial.DOColor(heroMaterialInfo.trailCoreColor, "_CoreColor", Consts.speedBoosterHideEffectDuration).SetEase(Ease.OutSine);
		
		_boosterStatus = BoosterStatus.None;
	}

	public void UpdateLife()
	{
		float scaleLife = 0.325f;
		// Trail length follows life: life 1 gives 0.1 + 0.325 = 0.425 s, life 0.5 gives 0.2625 s.
		trailPS.startLifetime = 0.1f + scaleLife * Game.Instance.heroes.life;
	}
	
	public void ShowCollectEffect()
	{
		collectRotateSpeed = 200;
		
		collectPS.Play(); 
		foreach(ParticleSystem childParticleSystem in collectTrailPS)
		{
			childParticleSystem.Play();	
		}
	} 
	
	public void ShowExplode()
	{	
		// Hides the trail and collect effects and disables the collider so no further contacts
		// register; Reset re-enables all of these.
		trailPS.gameObject.SetActive(false);
		transform.GetComponent<BoxCollider>().enabled = false;
		collectPS.gameObject.SetActive(false);
		collideObstaclePS.gameObject.SetActive(false);
		
		foreach(ParticleSystem childParticleSystem in collectTrailPS)
		{
			childParticleSystem.gameObject.SetActive(false);
		}
		
		explodePS.Play();
		explodeParticlePS.Play();
	}
	
	public void ShowCollideObstacleSpark()
	{	
		collideObstaclePS.Play();
	}
	
	private void OnMaterialColorsChanged()
	{
		HeroMaterialInfo heroMaterialInfo = MaterialsData.Instance.ActiveMaterialByType(MaterialType.HeroMaterialType) as HeroMaterialInfo;
			
		explosionMaterial.SetColor("_TintColor", heroMaterialInfo.explosionColor);
		explosionParticlesMaterial.SetColor("_TintColor", heroMaterialInfo.trailTintColor);
		explosionParticlesMaterial.SetColor("_CoreColor", heroMaterialInfo.trailCoreColor);
	}
	
	public void Pause(bool value)
	{
		foreach(ParticleSystem ps in this.paticleSystems)
		{
			if (value)
			{
				// Pausing touches only playing systems and resuming only paused ones, so stopped
				// systems are not restarted.
				if (ps.isPlaying) ps.Pause(true);
			}
			else
			{
				if (ps.isPaused) ps.Play(true);
			}
		}
	}

	public void Reset()
	{
		trailPS.gameObject.SetActive(true);
		transform.GetComponent<BoxCollider>().enabled = true;
		collectPS.gameObject.SetActive(true);
		collideObstaclePS.gameObject.SetActive(true);
		
		foreach(ParticleSystem childParticleSystem in collectTrailPS)
		{
			childParticleSystem.gameObject.SetActive(true);
		}
		
		// Clear removes explosion particles still alive from the last run.
		explodePS.Clear();
		explodeParticlePS.Clear();
	}
	
	private void OnSpeedBosterUpEnded()
	{
		// Ignored if a speed-down booster replaced the speed-up tint in the meantime.
		if (_boosterStatus == BoosterStatus.SpeedUp)
		{
			HideSpeedEffect();
		}
	}
	
	private void OnSpeedBosterDownEnded()
	{
		if (_boosterStatus == BoosterStatus.SpeedDown)
		{
			HideSpeedEffect();
		}
	}
}
