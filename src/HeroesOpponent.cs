/*
 * Drives a runner that, while running, either accelerates or loses speed to friction each frame,
 * raises a one-time event when it comes to rest, and turns to match the main camera's rotation.
 * Trigger contacts with obstacle and booster items are passed to the base collision handling.
 * Boosters can also be applied by name with a time step. Reset clears both the score and the
 * stop-event latch, so a new run can raise Stopped again.
 */
using System;
using UnityEngine;

public class HeroesOpponent : HeroesBase
{
    public delegate void ScoreChangedEvent();
    public event ScoreChangedEvent ScoreChanged;

    public delegate void StoppedEvent();
    public event StoppedEvent Stopped;

    /// <summary>
    /// Latch that keeps Stopped from being raised more than once per run; only Reset clears it.
    /// </summary>
    private bool _eventIsGenerate = false;

    private int _score = 0;
    public int score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
            // Raised on every assignment, even when the value is unchanged, so the score = 0 in
            // Reset also notifies listeners.
            if (ScoreChanged != null)
            {
                ScoreChanged();
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
        _eventIsGenerate = false;
        score = 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Contacts are ignored once defeated or while not accelerating, so a coasting runner
        // passes items without effect.
        if (this.isDefeat || !this.isAccelerating)
        {
            return;
        }

        if (other.GetComponent<ObstacleObjectItem>())
        {
            // The collider sits on a child item, so the owning object component is looked up two
            // parents up the hierarchy.
            this.OnCollided(new CollideHeroesEventArgs<ObstacleObject>(this, other.transform.parent.parent.GetComponent<ObstacleObject>()));
        }
        else if (other.GetComponent<SpeedBoosterUpObjectItem>())
        {
            this.OnCollided(new CollideHeroesEventArgs<SpeedBoosterObject>(this, other.transform.parent.parent.GetComponent<SpeedBoosterObject>()));
        }
        else if (other.GetComponent<SpeedBoosterDownObjectItem>())
        {
            this.OnCollided(new CollideHeroesEventArgs<SpeedBoosterObject>(this, other.transform.parent.parent.GetComponent<SpeedBoosterObject>()));
        }

    }

    public void ApplyBooster(string name, float deltaTime)
    {
        // The speed before the booster is kept so only the change it causes, scaled by deltaTime,
        // is passed on; e.g. speed 10 rising to 12 with deltaTime 0.5 passes 1.
        var oldSpeed = this.speed;
        // A name matching neither short type leaves speed unchanged, so the amount passed below is
        // zero.
        if (name.Equals(SpeedBoosterUp.ShortType()))
        {
            base.ApplyBoosterUpSpeed();
        }
        else if (name.Equals(SpeedBoosterDown.ShortType()))
        {
            base.ApplyBoosterDownSpeed();
        }

        CalcAndApplyShear((this.speed - oldSpeed) * deltaTime);
    }

    [Obsolete("ApplyBoosterDownSpeed is deprecated, please use ApplyBoosterDownSpeed instead.")]
    public override void ApplyBoosterDownSpeed()
    {
        base.ApplyBoosterDownSpeed();
    }

    [Obsolete("ApplyBoosterUpSpeed is deprecated, please use ApplyBoosterDownSpeed instead.")]
    public override void ApplyBoosterUpSpeed()
    {
        base.ApplyBoosterUpSpeed();
    }

    public override void Update()
    {
        base.Update();

        if (isRun)
        {
            if (isAccelerating)
            {
                speed = CalcSpeedWithAcceleration();
            }
            else
            {
                if (speed > 0f)
                {
                    // Friction is subtracted once per frame, not scaled by time; speed can step
                    // below zero here, and the next frame then takes the Stopped branch.
                    speed -= friction;
                }
                else if(Stopped != null && !_eventIsGenerate)
                {
                    _eventIsGenerate = true;
                    Stopped();
                }
            }

            CalcAndApplyShear();

            // Copies the main camera's Euler angles each frame, so the runner faces the same way
            // as the camera.
            var rot = Camera.main.transform.eulerAngles;
            thisTransform.eulerAngles = rot;
        }
    }

    public void OnCollideWithObstaclesInMP()
    {
        // Adds the constant straight to speed, with no clamp in this method.
        speed += Consts.heroesObstaclesDownSpeed;
    }

}
