/*
 * Controls the heroes in its heroes array as one rotating group on top of HeroesBase movement.
 * Each Update first runs the base step that clears the per-frame collision flag. It then reads tap
 * or swipe input when InputAccess allows. Next it either accelerates and turns toward the chosen
 * angle or brakes by friction, then decays both booster speeds and moves forward. Collisions from
 * Hero triggers arrive in the OnCollided overrides, which change life, speed or boosters before
 * raising the base events. The life, score and booster setters raise the events that Hero and
 * other listeners use.
 */
using UnityEngine;

public class Heroes : HeroesBase
{
	public Hero[] heroes = new Hero[2];
	
    public delegate void ScoreChangedEvent();
    public delegate void LifeChangedEvent();
    public delegate void DeadEvent();
    public delegate void DeadExhaustedEvent();
    public delegate void StoppedEvent();
	public delegate void InputMovedLeftEvent();
	public delegate void InputMovedRightEvent();
	public delegate void SpeedBosterUpEndedEvent();
	public delegate void SpeedBosterDownEndedEvent();
	
	public event ScoreChangedEvent ScoreChanged;
	public event LifeChangedEvent LifeChanged;
	public event DeadEvent Dead;
	public event DeadExhaustedEvent DeadExhausted;
	public event StoppedEvent Stopped;
	public event InputMovedLeftEvent InputMovedLeft;
	public event InputMovedRightEvent InputMovedRight;
	public event SpeedBosterUpEndedEvent SpeedBosterUpEnded;
	public event SpeedBosterDownEndedEvent SpeedBosterDownEnded;
	
	private Vector2 _firstTouchPosition = Vector2.zero;
	private Vector2 _lastTouchPosition = Vector2.zero;

	private bool _isSwipeHandled = true;
	
	private float _rotationSpeed = 10f;
	
	public int InputAccess
	{
		get
		{
			return this._InputAccess;
		}
		set
		{
			this._InputAccess = value;
		}
	}
	
	public float life
	{
		get
		{
			return this._life;
		}
		set
		{
			if (value > 1)
			{
				_life = 1;
			}
			else 
			{
				_life = value;
			}
			
			// Positive life notifies listeners and resizes trails. Exactly -1, the single-player
			// obstacle value, raises Dead. Any other value at or below 0, such as 0 or -0.3,
			// raises DeadExhausted.
			if (_life > 0)
			{
				if (LifeChanged != null)
				{
					LifeChanged();	
				}
				
				UpdateHeroesLife();	
			}
			else
			if (_life == -1)
			{
				if (Dead != null)
				{
					Dead();	
				}
			}
			else
			{
				if (DeadExhausted != null)
				{
					DeadExhausted();	
				}
			}
		}
	}
	
	public int score
	{
		get
		{
			return _score;
		}
		set
		{
			_score = value;
			
			if (ScoreChanged != null)
			{	
				ScoreChanged();
			}
		}
		
	}
	
	public float boosterSpeed
	{
		get
		{
			return boosterSpeedUp + boosterSpeedDown;
		}
	}
	
	public float boosterSpeedUp 
	{
		get 
		{
			return _boosterSpeedUp;
		}
		set 
		{
			float oldSpeed = _boosterSpeedUp;
			
			// Below 0.5 snaps to 0 and the cap is 15. The ended event fires only on the step from
			// non-zero to 0; a +6 boost decaying 2 per second ends after (6 - 0.5) / 2 = 2.75 s.
			var newSpeed = (value < 0.5f) ? 0 : value;
			
			this._boosterSpeedUp = Mathf.Clamp(newSpeed, 0f, 15f);
			
			if (_boosterSpeedUp == 0 && oldSpeed != 0 && SpeedBosterUpEnded != null)
			{
				SpeedBosterUpEnded();
			}
		}
	}
	
	public float boosterSpeedDown
	{
		get
		{
			return _boosterSpeedDown;
		}
		set
		{
			float oldSpeed = _boosterSpeedDown;
			
			// Mirror of boosterSpeedUp on the negative side: above -0.5 snaps to 0, floor -15. The
			// -9 from ApplyBoosterDownSpeed, decaying 3 per second, ends after about 2.8 s.
			var newSpeed = (value > -0.5f) ? 0 : value;
			
			this._boosterSpeedDown = Mathf.Clamp(newSpeed, -15f, 0);
			
			if (_boosterSpeedDown == 0 && oldSpeed != 0 && SpeedBosterDownEnded != null)
			{
				SpeedBosterDownEnded();
			}
		}
	}
	
	public const int ACCESS_NONE 	= 0x00; //   Нет доступа
	public const int ACCESS_LEFT 	= 0x01; //	  в левую сторону
	public const int ACCESS_RIGHT 	= 0x02; //	  в правую сторону
	public const int ACCESS_ALL 	= 0xFF; //   полный доступ
	private int _InputAccess;
	
	private float _life = 1; //min -1 max 1
	
	private const float maxDistanceToTap = 10f;
	private float _tapDistance;
	
	private int _currentAngleIndex = 0;
	private bool _isNeedRotate = false;
	private Quaternion _newAngle = Quaternion.identity;
	private Quaternion _newHeroAngle = Quaternion.identity;
	
	private int _screenWidth;
	
	private int _score = 0;
	
	/// <summary>
	/// Keeps Stopped to one raise per run; only Reset clears it.
	/// </summary>
	private bool _eventIsGenerate = false;
	
	private float _boosterSpeedUp = 0;
	private float _boosterSpeedDown = 0;
	
	private void Start()
    {
		_screenWidth = Screen.width;
	}

	public override void Update()
	{
		base.Update();
		
		// Input is read only while accelerating and with at least one direction bit set.
		if (isAccelerating && InputAccess != Heroes.ACCESS_NONE)
		{
			CheckUserInteraction();
		}
		
		if (isRun) 
		{
			if (isAccelerating)
			{
				speed = CalcSpeedWithAcceleration();
				CalcCurrentRotationSpeed();
		
				if (_isNeedRotate) 
				{
					// Eases toward the angle picked by SwipeLeft or SwipeRight at the
					// speed-dependent rate from CalcCurrentRotationSpeed.
					thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, _newAngle, Time.smoothDeltaTime * _rotationSpeed);
				}
			}
			else
			{
				if (speed > 0)
				{
					// Friction is taken per frame, not per second; the speed setter stops it at 0,
					// after which Stopped fires once.
					speed -= friction;
				}
				else if (Stopped != null && !_eventIsGenerate)
				{
					_eventIsGenerate = true;
					Stopped();	
				}
			}
			
			if (boosterSpeedUp > 0)
			{
				boosterSpeedUp -= 2f * Time.deltaTime;
			}
			
			if (boosterSpeedDown < 0)
			{
				boosterSpeedDown += 3f * Time.deltaTime;
			}
			
			// Moves the group forward by speed times frame time; booster speeds are not included
			// here.
			CalcAndApplyShear();
		}
    }
	
	protected void CalcCurrentRotationSpeed()
	{
		// Speed plus boosters is clamped to the speed range and mapped to 0..1, so halfway between
		// min and max gives the midpoint of the two rotation speeds.
		float currSpeed = Mathf.Clamp(speed + boosterSpeed, Consts.heroesMinSpeed, Consts.heroesMaxSpeed);
		float scale = Mathf.Max(0, currSpeed - Consts.heroesMinSpeed) / (Consts.heroesMaxSpeed - Consts.heroesMinSpeed);
		_rotationSpeed = Mathf.Lerp(Consts.heroesMinRotationSpeed, Consts.heroesMaxRotationSpeed, scale);
	}

	public void Pause(bool value)
	{
		foreach(Hero hero in heroes)
		{
			if (null != hero) hero.Pause(value);
		}
	}
	
	public bool IsAccessOk(int flags)
	{
		// True when any requested bit is set, so ACCESS_ALL passes both directions and ACCESS_NONE
		// neither.
		return ((InputAccess & flags) > 0);
	}
	
	private void CheckUserInteraction()
    {	
		if (AppData.Instance.controlType == UserControlType.Tap)
		{
			UpdateTapControl();
		}
		else
		{
			UpdateSwipeControl();
		}
    }
	
	private void UpdateTapControl()
	{
		if (Input.GetMouseButtonDown(0))
		{
			var mp = (Vector2)Input.mousePosition;
			
			// Taps on the left half, centre included, turn left; the width is read once in Start.
			float centreX = _screenWidth * 0.5f;
			
			if (mp.x <= centreX)
			{
				if (IsAccessOk(Heroes.ACCESS_LEFT))
				{
					SwipeLeft();	
				}
			}
			else
			{
				if (IsAccessOk(Heroes.ACCESS_RIGHT))
				{
					SwipeRight();	
				}
			}
		}
	}
	
	private void UpdateSwipeControl()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_tapDistance = 0;
			_firstTouchPosition = _lastTouchPosition = (Vector2)Input.mousePosition;
			_isSwipeHandled = false;
		}
		else
		if (Input.GetMouseButton(0))
		{
			// Accumulates the drag's path length, not straight distance, so a wiggle can also
			// cross the threshold.
			_tapDistance += Vector2.Distance(_lastTouchPosition, (Vector2)Input.mousePosition);
			_lastTouchPosition = (Vector2)Input.mousePosition;
			
			// One turn per press: once the path exceeds 10 pixels the dominant axis decides. For
			// example, from (100,100) to (88,104) subX -12 beats subY 4, so the turn is left.
			if (!_isSwipeHandled && _tapDistance > maxDistanceToTap)
			{
				_isSwipeHandled = true;
				_tapDistance = 0;
				
				float subX = _lastTouchPosition.x - _firstTouchPosition.x;
				float subY = _lastTouchPosition.y - _firstTouchPosition.y;
				
				if (Mathf.Abs(subX) >= Mathf.Abs(subY))
				{
					if (subX > 0)
					{
						if (IsAccessOk(Heroes.ACCESS_RIGHT))
						{
							SwipeRight();	
						}	
					}
					else
					{
						if (IsAccessOk(Heroes.ACCESS_LEFT))
						{
							SwipeLeft();		
						}
					}	
				}
				else
				{	
					// Vertical swipes map up to right and down to left.
					if (subY > 0)
					{
						if (IsAccessOk(Heroes.ACCESS_RIGHT))
						{
							SwipeRight();	
						}	
					}
					else
					{
						if (IsAccessOk(Heroes.ACCESS_LEFT))
						{
							SwipeLeft();		
						}
					}
				}
			}
		}
	}

	public void SwipeLeft()
	{
		this._currentAngleIndex--;
		
		if (this._currentAngleIndex < 0)
		{
			// Eight angles wrap around, so Consts.angles needs at least 8 entries.
			this._currentAngleIndex = 7;
		}
		
		this._isNeedRotate = true;
		this._newAngle = Quaternion.AngleAxis(Consts.angles[this._currentAngleIndex], Vector3.forward);
		
		if (InputMovedLeft != null)
		{
			InputMovedLeft();	
		}
    }
	   
	public void SwipeRight()
	{
		this._currentAngleIndex++;  
		    
		if (this._currentAngleIndex > 7)
		{
			this._currentAngleIndex = 0;
		}
	
	    this._isNeedRotate = true; 
	    this._newAngle = Quaternion.AngleAxis(Consts.angles[this._currentAngleIndex], Vector3.forward);
	    
	    if (InputMovedRight != null)
		{
			InputMovedRight();	
		}
    }
	
	private void UpdateHeroesLife()
	{
		foreach(Hero hero in heroes)
		{
			hero.UpdateLife();
		}
	}

	public override void ApplyBoosterUpSpeed()
	{
		base.ApplyBoosterUpSpeed();
		
		boosterSpeedDown = 0;
		boosterSpeedUp += 6;
	}
	
	public override void ApplyBoosterDownSpeed()
	{
		base.ApplyBoosterDownSpeed();
		
		boosterSpeedUp = 0;
		boosterSpeedDown += (-6) + (-3);
	}
	
	public override void Reset()
	{
		base.Reset();
		
		_eventIsGenerate = false;
		
		Pause(false);
		
		InputAccess = Heroes.ACCESS_NONE;
		
		_currentAngleIndex = 0;
		
		_newAngle = Quaternion.identity;
		
		thisTransform.rotation = Quaternion.identity;
		
		// Boosters are cleared through the fields, skipping the setters, so no booster-ended
		// events fire on reset.
		_boosterSpeedUp = 0;
		_boosterSpeedDown = 0;
		
		// Assigning life raises LifeChanged and resizes the trails.
		life = 1;
		score = 0;
		UpdateHeroesLife();
		
		foreach(Hero hero in heroes)
		{
			hero.Reset();
		}
	}
	
	public override void OnCollided(CollideHeroesEventArgs<StarObject> e)
	{
		if (_isCollided != true) base.OnCollided(e);
	}
	
	public override void OnCollided(CollideHeroesEventArgs<ObstacleObject> e)
	{
		if (_isCollided != true) 
		{
			if (!GameplayController.Instance.isMultiplayerGame)
			{
				// -1 is the value the life setter turns into Dead.
				life = -1;
			}
			else
			{
				speed += Consts.heroesObstaclesDownSpeed;
				
				boosterSpeedDown += Consts.heroesObstaclesDownSpeed;
			}
			
			base.OnCollided(e);
		}
	}
	
	public override void OnCollided(CollideHeroesEventArgs<SpeedBoosterObject> e)
	{
		if (_isCollided != true) 
		{
			// The base call sets the per-frame flag and raises CollidedWithSpeedBooster before the
			// booster takes effect.
			base.OnCollided(e);
			
			e.target.ShowExplosion();
			
			// The as casts pick the booster kind by runtime type; Unity's bool conversion treats a
			// failed cast as false.
			if (e.target as SpeedBoosterUpObject)
			{
				ApplyBoosterUpSpeed();
			}
			else
			if (e.target as SpeedBoosterDownObject)
			{
				ApplyBoosterDownSpeed();
			}
		}
	}
}
