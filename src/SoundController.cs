using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class controll the sounds in the game.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController Instance;

    public Transform ParentForTempObject;

    // Checking for sound use
    public bool enableSounds = false;

    // A dynamic save variable for sounds
    public string gamePrefsName = "JustFly";

    // A list of sound loading from the editor
    public AudioClip StarSound;
    public AudioClip ObstacleSound;
    public AudioClip SpeedBoosterUpSound;
    public AudioClip SpeedBoosterDownSound;
    public AudioClip UIButtonSound;
    public AudioClip StatusSuccessSound;
    public AudioClip SwipeSound;

    /// <summary>
    /// gameSounds and objectTypes are parallel arrays: the clip at index i plays for the type at
    /// index i. Their order differs from the field order (down before up, swipe before success), so
    /// edit both arrays together.
    /// </summary>
    private AudioClip[] gameSounds;
    private Type[] objectTypes;
    private int totalSounds;

    // The volume global variable
    private float volume = 1f;
    /// <summary>
    /// The setter pushes the value to every created source and saves it. Assigning before Start
    /// throws, because soundObjectMap is still null.
    /// </summary>
    public float Volume
    {
        get { return volume; }
        set
        {
            volume = value;

            foreach (KeyValuePair<Type, SoundObject> pair in soundObjectMap)
            {
                pair.Value.source.volume = volume;
            }

            SPlayerPrefs.SetFloat(gamePrefsName + "_SFXVol", volume);
        }
    }

    // A dictionary to collect sounds
    private Dictionary<Type, SoundObject> soundObjectMap;
    private SoundObject tempSoundObj;

    public void Awake()
    {
        Instance = this;

        // Load list of sound gave it to gameSounds
        gameSounds = new AudioClip[7];
        // Filled from the inspector clips in Awake. An unassigned clip makes sound.name throw in
        // Start.
        gameSounds[0] = StarSound;
        gameSounds[1] = ObstacleSound;
        gameSounds[2] = SpeedBoosterDownSound;
        gameSounds[3] = SpeedBoosterUpSound;
        gameSounds[4] = UIButtonSound;
        gameSounds[5] = SwipeSound;
        gameSounds[6] = StatusSuccessSound;
        // Load list of object types gave it to objectTypes
        objectTypes = new Type[7];
        objectTypes[0] = typeof(StarObject);
        objectTypes[1] = typeof(ObstacleObject);
        objectTypes[2] = typeof(SpeedBoosterDownObject);
        objectTypes[3] = typeof(SpeedBoosterUpObject);
        // These types serve only as lookup keys. UIController stands for button taps, Heroes for
        // swipes and ShopPanel for a shop success.
        objectTypes[4] = typeof(UIController);
        objectTypes[5] = typeof(Heroes);
        objectTypes[6] = typeof(ShopPanel);
    }

    private void Start()
    {
        // Adding an event listener for a specific time
        Game.Instance.heroes.CollidedWithStar += OnHeroCollideWithStar;
        Game.Instance.heroes.CollidedWithObstacle += OnHeroCollideWithObstacle;
        Game.Instance.heroes.CollidedWithSpeedBooster += OnHeroCollideWithSpeedBooster;
        UIController.Instance.OnTapButtonEvent += OnTapButtonEvent;
        Game.Instance.heroes.InputMovedLeft += OnInputSwipe;
        Game.Instance.heroes.InputMovedRight += OnInputSwipe;
        // This call some values (sounds) who were saved in public string.
        volume = SPlayerPrefs.GetFloat(gamePrefsName + "_SFXVol", 1f);
        enableSounds = WwiseController.Instance.soundEnabled;
        // Add a dictionary who map with objectTypes
        soundObjectMap = new Dictionary<Type, SoundObject>();
        // Check if the game sounds it's the same as object types
        if (gameSounds.Length != objectTypes.Length)
        {
            // Guards the index pairing used by the loop below.
            throw new ArgumentOutOfRangeException();
        }
        // For loop to create a sound object for each sound.
        for (int index = 0; index < gameSounds.Length; index++)
        {
            // AudioClip type variable store the sounds in variable "sound"
            AudioClip sound = gameSounds[index];
            tempSoundObj = new SoundObject(sound, sound.name, volume, ParentForTempObject);
            // Dictionary.Add throws on a repeated key, so each type may appear only once in
            // objectTypes.
            soundObjectMap.Add(objectTypes[index], tempSoundObj);
            totalSounds++;
        }

        UIController.Instance.OnTapSoundButtonEvent += OnTapSoundButtonEvent;
        UIController.Instance.shopPanel.StatusSuccessed += OnShopStatusSuccessed;
    }

    void OnDestroy()
    {
        SPlayerPrefs.SetFloat(gamePrefsName + "_SFXVol", volume);

        Game.Instance.heroes.CollidedWithStar -= OnHeroCollideWithStar;
        Game.Instance.heroes.CollidedWithObstacle -= OnHeroCollideWithObstacle;
        Game.Instance.heroes.CollidedWithSpeedBooster -= OnHeroCollideWithSpeedBooster;
        UIController.Instance.OnTapButtonEvent -= OnTapButtonEvent;
        Game.Instance.heroes.InputMovedLeft -= OnInputSwipe;
        Game.Instance.heroes.InputMovedRight -= OnInputSwipe;
        
        UIController.Instance.OnTapSoundButtonEvent -= OnTapSoundButtonEvent;
        UIController.Instance.shopPanel.StatusSuccessed -= OnShopStatusSuccessed;
    }

    #region Internal methods

    public void Init()
    {

    }

    /// <summary>
    /// Function which plays a sound by type.
    /// This can be used if you want to set a custom position for the sound which will be played
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="aPosition">A position.</param>
    public void PlaySoundByType(Type type, Vector3 aPosition)
    {
        // Lookup uses the exact runtime type. A subclass not listed in objectTypes only logs this
        // warning, even while sounds are disabled.
        if (!soundObjectMap.ContainsKey(type))
        {
            Debug.LogWarning("SoundController > Trying to do PlaySoundByType with invalid type:" + type.ToString());
            return;
        }

        // enableSounds follows the sound setting kept by WwiseController from Start on, and the
        // sound button toggles it.
        if (enableSounds)
        {
            tempSoundObj = soundObjectMap[type];
            tempSoundObj.PlaySound(aPosition);
        }
    }

    public void PlaySoundByType(MonoBehaviour gObject)
    {
        // Unity's null comparison also treats destroyed objects as null, so those are skipped too.
        if (null != gObject)
        {
            PlaySoundByType(gObject.GetType(), gObject.transform.position);
        }
        else
        {
            print(gObject);
        }
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Function which is called when the hero enters in collision with a coin.
    /// The coin arrives as parameter through evt.
    /// </summary>
    /// <param name="sender">Sender.</param> 
    /// <param name="evt">Evt.</param> 
    private void OnHeroCollideWithStar(object sender, CollideHeroesEventArgs<StarObject> evt)
    {
        PlaySoundByType(evt.target);
    }

    /// <summary>
    /// Function which is called when the hero enters in collision with an obstacle.
    /// The obstacle arrives as parameter through evt.
    /// </summary>
    /// <param name="sender">Sender.</param> 
    /// <param name="evt">Evt.</param> 
    private void OnHeroCollideWithObstacle(object sender, CollideHeroesEventArgs<ObstacleObject> evt)
    {
        PlaySoundByType(evt.target);
    }

    /// <summary>
    /// Function which is called when the hero enters in collision with a speed booster.
    /// The speed booster arrives as parameter through evt.
    /// </summary>
    /// <param name="sender">Sender.</param> 
    /// <param name="evt">Evt.</param> 
    private void OnHeroCollideWithSpeedBooster(object sender, CollideHeroesEventArgs<SpeedBoosterObject> evt)
    {
        // evt.target is typed SpeedBoosterObject, but GetType() returns the runtime Up or Down
        // subclass, which picks the matching clip.
        PlaySoundByType(evt.target);
    }

    /// <summary>
    /// Function called when the hero does a swipe input
    /// </summary>
    private void OnInputSwipe()
    {
        // The hero's type is Heroes, which is mapped to the swipe clip.
        PlaySoundByType(Game.Instance.heroes);
    }

    /// <summary>
    /// Function which toggles the sounds and plays the UI button sound
    /// </summary>
    private void OnUIButtonSoundEnable(GameObject go)
    {
        enableSounds = !enableSounds;
        PlaySoundByType(typeof(UIController), go.transform.position);
    }

    private void OnTapButtonEvent(GameObject go)
    {
        // All buttons share one clip, played at the tapped button's position.
        PlaySoundByType(typeof(UIController), go.transform.position);
    }
    #endregion

    #region Callbacks

    void OnTapSoundButtonEvent(GameObject go)
    {
        // MusicController flips its own flag on the same event, so the two always change together;
        // both start from WwiseController's kept setting.
        enableSounds = !enableSounds;
    }

    void OnShopStatusSuccessed()
    {
        // The shop has no position of its own here, so the sound plays at this controller's
        // position.
        PlaySoundByType(typeof(ShopPanel), this.transform.position);
    }
    #endregion
}
