/*
 * Follows the player runner each frame, pulling back and widening the field of view as speed
 * rises. It shakes the camera while either runner is not accelerating, or after an obstacle hit in
 * multiplayer. It subscribes to the player's obstacle collisions in Start and unsubscribes in
 * OnDestroy, so Game.Instance must exist for both. The vignette quads are rescaled every frame to
 * fill the view at their depth, and Reset restores position, field of view and shake for a new
 * run.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MainCamera : GOBehaviour
{
    public Transform vignette;
    public SpeedBoosterVignette boostersVignette;

    private Camera _camera;
    private Heroes _heroes;

    private HeroesOpponent _heroesOpponent;
    private bool _isNeedMPShake;

    /// <summary>
    /// Remaining shake amount; Update lowers it by decreaseFactor per second while shaking, so 1
    /// lasts about a third of a second at the default of 3.
    /// </summary>
    public float shake = 1f;

    public Vector3 offset = new Vector3(0f, 0f, -8f);
    public float shakeAmount = 0.2f;
    public float decreaseFactor = 3f;

    private float _rotationSpeed = 1.5f;
    private Vector3 _velocity = Vector3.zero;

    private void Start()
    {
        _camera = GetComponent<Camera>();
        _heroes = Game.Instance.heroes;
        _heroesOpponent = Game.Instance.heroesOpponent;
        Game.Instance.heroes.CollidedWithObstacle += OnHeroesCollidedWithObstacle;
    }

    void OnDestroy()
    {
        Game.Instance.heroes.CollidedWithObstacle -= OnHeroesCollidedWithObstacle;
    }

    private void Update()
    {
        // Dynamic FOV
        if (_heroes.isRun)
        {
            // Booster speed moves the camera back: a booster speed of 9 gives z = -4, so the
            // default offset of -8 becomes -12, kept within -20 to -5.
            float z = _heroes.boosterSpeed / -2.25f;
            Vector3 goTo = new Vector3(offset.x, offset.y,
                Mathf.Clamp(offset.z + z, -20f, -5f));

            // Once the runner is at or past z = 0 the camera eases toward it with SmoothDamp and
            // follows its rotation; before that it lerps toward the plain offset.
            if (_heroes.thisTransform.position.z >= 0f)
            {
                thisTransform.position = Vector3.SmoothDamp(thisTransform.position,
                    _heroes.thisTransform.position + goTo, ref _velocity, 0.3f);
                thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, _heroes.thisTransform.rotation,
                    Time.smoothDeltaTime * _rotationSpeed);
            }
            else
            {
                thisTransform.position = Vector3.Lerp(thisTransform.position, _heroes.thisTransform.position + offset,
                    1 - (offset.z / thisTransform.position.z));
            }

            // Combined speed is clamped to the hero speed range and mapped linearly to 0..1, so
            // minimum speed gives the minimum field of view and maximum speed the maximum.
            var speed = Mathf.Clamp(_heroes.speed + _heroes.boosterSpeed, Consts.heroesMinSpeed, Consts.heroesMaxSpeed);
            var speedAboveMin = Mathf.Max(0, speed - Consts.heroesMinSpeed);
            var speedRatio = speedAboveMin / (Consts.heroesMaxSpeed - Consts.heroesMinSpeed);

            _camera.fieldOfView = Mathf.Lerp(Consts.cameraMinFieldOfView, Consts.cameraMaxFieldOfView, speedRatio);
        }

        // Shaking runs only while one of these holds; once shake reaches zero, local x and y are
        // zeroed each frame and z is kept.
        bool isNeedShakeCamera =
            (_heroes.isAccelerating == false ||
             _heroesOpponent.isAccelerating == false ||
             _isNeedMPShake);
        if (isNeedShakeCamera)
        {
            if (shake > 0f)
            {
                // Only x and y are jittered within a sphere of radius shakeAmount; z is kept so
                // the follow distance is not disturbed.
                var pos = UnityEngine.Random.insideUnitSphere * shakeAmount;
                var z = thisTransform.localPosition.z;
                thisTransform.localPosition = new Vector3(pos.x, pos.y, z);
                shake -= Time.deltaTime * decreaseFactor;
            }
            else
            {
                shake = 0f;
                thisTransform.localPosition = new Vector3(0, 0, thisTransform.localPosition.z);
            }
        }

        // The vignette is sized to the frustum cross-section at its own local depth, and both
        // booster vignettes copy that scale.
        vignette.localScale = CalcFrustum(vignette.localPosition.z);

        boostersVignette.speedBoosterUp.localScale = vignette.localScale;
        boostersVignette.speedBoosterDown.localScale = vignette.localScale;
    }

    private Vector2 CalcFrustum(float distance)
    {
        // Frustum height at distance d is 2·d·tan(fov/2); e.g. d = 1 with a 90° field of view
        // gives height 2, and width is height times aspect.
        var height = 2f * distance * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        var width = height * _camera.aspect;

        return new Vector2(width, height);
    }

    private void OnHeroesCollidedWithObstacle(object sender, CollideHeroesEventArgs<ObstacleObject> evt)
    {
        if (GameplayController.Instance.isMultiplayerGame)
        {
            // In multiplayer a shorter shake is set, and the flag keeps shaking enabled even while
            // both runners accelerate, until Reset clears it.
            _isNeedMPShake = true;
            this.shake = 0.25f;
        } else {
            this.shake = 1f;
        }
    }

    public void Reset()
    {
        thisTransform.position = offset;
        thisTransform.rotation = Quaternion.identity;
        _camera.fieldOfView = Consts.cameraMinFieldOfView;

        _isNeedMPShake = false;
        _velocity = Vector3.zero;
        shake = 1.0f;
        this.boostersVignette.Reset();
    }
}
