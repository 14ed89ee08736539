/*
 * Holds the group's movement and game state: speed clamped to 0..Consts.heroesMaxSpeed, a
 * per-frame forward step along z, a stepped acceleration curve, and flags for running, finishing,
 * defeat and acceleration. Each OnCollided overload raises its event only if no collision was
 * handled since the last Update, which clears _isCollided. Subclasses overriding Update must
 * therefore call the base first, as Heroes does. Reset restores defaults and deactivates the game
 * object.
 */
using UnityEngine;

/// <summary>
/// Event data carrying the group and the object it touched.
/// </summary>
public class CollideHeroesEventArgs<T> : System.EventArgs
{ 
	public HeroesBase heroes;
	public T target;
	
	public CollideHeroesEventArgs(HeroesBase heroes, T target)
	{
		this.heroes = heroes;
		this.target = target;
	}
}

public class HeroesBase : GOBehaviour
{
	public const float friction = 0.55f; 
	private float _speed = 0;
	
	private float _shear = 0;
	
	private bool _isRun = false;
	private bool _isFinished = false;
	[SerializeField]
	private bool _isDefeat = false;
	
	protected bool _isCollided = false;

	/// <summary>
	/// Scratch vector, since a transform's position cannot be edited in place.
	/// </summary>
	private Vector3 _tempPosition = new Vector3();
	
	/// <summary>
	/// int.MaxValue as a float; Reset restores it.
	/// </summary>
	private float _finishGameTime = int.MaxValue;
	
	private bool _isAccelerating = true;

	public event System.EventHandler<CollideHeroesEventArgs<StarObject>> CollidedWithStar;
	public event System.EventHandler<CollideHeroesEventArgs<ObstacleObject>> CollidedWithObstacle;
	public event System.EventHandler<CollideHeroesEventArgs<SpeedBoosterObject>> CollidedWithSpeedBooster;
	public event System.EventHandler<CollideHeroesEventArgs<FinishIndicator>> CollidedWithFinishIndicator;

	public float speed
	{
		get { return _speed; }
		set { _speed = (value > Consts.heroesMaxSpeed) ? Consts.heroesMaxSpeed : (value < 0) ? 0 : value; }
	}
	
	public float shear
	{
		get { return _shear; }
	}
	
	public bool isRun
	{
		get { return _isRun; }
		set { _isRun = value; }
	}
	
	public bool isFinished
	{
		get { return _isFinished; }
		set { _isFinished = value; }
	}
	
	public float finishGameTime
	{
		get { return _finishGameTime; }
		set { _finishGameTime = value; }
	}
	
	public bool isAccelerating
	{
		get { return _isAccelerating; }
		set { _isAccelerating = value; }
	}
	
	public bool isDefeat
	{
		get { return _isDefeat; }
		set 
		{ 
			// Only the switch from not defeated to defeated stops acceleration; clearing defeat
			// leaves it as is.
			if (_isDefeat == false && value == true)
			{
				isAccelerating = false;	
			}
			
			_isDefeat = value;
		}
	}

    public void CalcAndApplyShear()
    {   
    	CalcAndApplyShear(_speed * Time.deltaTime);
	}
	
    public void CalcAndApplyShear(float newShear)
    {
		// Stores the step so shear reports the last frame's movement.
		_shear = newShear;
		
        this._tempPosition = this.thisTransform.position;
        
		this._tempPosition.z += _shear;
        
        this.thisTransform.position = this._tempPosition;
    }
    
    public float CalcSpeedWithAcceleration()
    {
    	float accel = CalcAccelerationBySpeed(_speed);
		// Returns the next speed without assigning it; Heroes stores it through the speed setter.
		return System.Math.Min(_speed + accel * Time.deltaTime, Consts.heroesMaxSpeed);
    }

	public float CalcAccelerationBySpeed(float speed)
	{	
		const float minSpeed = Consts.heroesMinSpeed;
		const float speedRange = Consts.heroesMaxSpeed - Consts.heroesMinSpeed;

		float accel;

		// Acceleration drops as speed climbs through the range. It is 6 below 5% of the way from
		// min to max, then 3, 2, 1.05 and 0.5 up to 12.5%, 25%, 33% and 50%, and 0.175 beyond; at
		// 40% of the range, for example, it is 0.5 per second.
		if (speed < minSpeed + speedRange * 0.05f)
		{
			accel = 6;
		}
		else
		if (speed < minSpeed + speedRange * 0.125f)
		{
			accel = 3;
		}
		else
		if (speed < minSpeed + speedRange * 0.25f)
		{
			accel = 2;
		}
		else
		if (speed < minSpeed + speedRange * 0.33f)
		{
			accel = 1.05f;
		}
		else
		if (speed < minSpeed + speedRange * 0.5f)
		{
			accel = 0.5f;
		}
		else
		{
			accel = 0.175f;
		}
		
		return accel;
	}
	
	public virtual void Reset()
	{
		isRun = false;
		isDefeat = false;
		isAccelerating = true;
		isFinished = false;
		finishGameTime = int.MaxValue;
		
		_isCollided = false;
		
		// Puts the group back at the camera offset and at minimum speed; the game object ends up
		// inactive and has to be activated again before play.
		transform.position = Game.Instance.mainCamera.offset;
		
		speed = Consts.heroesMinSpeed;
		
		gameObject.SetActive(false);
	}
	
	public virtual void ApplyBoosterDownSpeed()
	{
		speed += Consts.heroesBoosterDownSpeed;
	}
	
	public virtual void ApplyBoosterUpSpeed()
	{
		speed += Consts.heroesBoosterUpSpeed;	
	}
	
	public virtual void OnCollided(CollideHeroesEventArgs<StarObject> e)
	{
		if (_isCollided != true)
		{
	        // The flag is set first, so a handler calling OnCollided again in the same frame does
	        // nothing.
	        _isCollided = true;
			
			var handler = CollidedWithStar;
			
			if (handler != null) handler(this, e);
		}
    }
    
    public virtual void OnCollided(CollideHeroesEventArgs<ObstacleObject> e)
	{
		if (_isCollided != true)
		{
			_isCollided = true;
	
			var handler = CollidedWithObstacle;
	
			if (handler != null) handler(this, e);
		}
    }
    
    public virtual void OnCollided(CollideHeroesEventArgs<SpeedBoosterObject> e)
	{
		if (_isCollided != true)
		{
			_isCollided = true;
	
			var handler = CollidedWithSpeedBooster;
	
			if (handler != null) handler(this, e);
		}
    }
    
    public virtual void OnCollided(CollideHeroesEventArgs<FinishIndicator> e)
	{
		if (_isCollided != true)
		{
			_isCollided = true;
			
			var handler = CollidedWithFinishIndicator;
			
			if (handler != null) handler(this, e);
		}
    }
	
	public virtual void Update()
	{
        _isCollided = false;
	}
}
