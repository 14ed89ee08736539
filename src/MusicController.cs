/*
 * Plays one music clip through an AudioSource that it creates in Start, and each frame moves that
 * source's volume toward a target volume. The target is loaded from SPlayerPrefs in Start and
 * saved back in OnDestroy. Gameplay status changes switch it between Consts.gameVolume and
 * Consts.menuVolume. The sound button toggles enableMusic, and turning it off fades the source
 * down to zero. Instance is assigned in Awake.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController Instance;
  
    public Transform ParentForTempObject;
    public string gamePrefsName = "JustFly";

    public float volume;
    public AudioClip music;
    public bool loopMusic;

    public bool enableMusic = true;
    public float fadeSpeed = 1;
    public bool enableFade = true;

    AudioSource source;
    GameObject sourceGO;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // When the key gamePrefsName + "_MusicVol" is absent, the value set in the inspector is
        // kept.
        volume = SPlayerPrefs.GetFloat(gamePrefsName + "_MusicVol", volume);
        enableMusic = WwiseController.Instance.soundEnabled;

        sourceGO = new GameObject("~Music_AudioSource");
        sourceGO.transform.parent = ParentForTempObject;
        source = sourceGO.AddComponent<AudioSource>();
        source.name = "~MusicAudioSource";
        source.playOnAwake = true;
        source.clip = music;
        source.loop = loopMusic;
        // Starting at 0 lets Update raise the level gradually, so the music fades in instead of
        // starting at full volume.
        source.volume = 0;
        source.Play();

        UIController.Instance.OnTapSoundButtonEvent += OnTapSoundButtonEvent;
        GameplayController.Instance.GameplayStatusChanged += OnChangeGameStatus;
    }

    void OnDestroy()
    {
        SPlayerPrefs.SetFloat(gamePrefsName + "_MusicVol", volume);

        UIController.Instance.OnTapSoundButtonEvent -= OnTapSoundButtonEvent;
        GameplayController.Instance.GameplayStatusChanged -= OnChangeGameStatus;
    }

    #region Internal methods

    public void Init()
    {

    }

    void Update()
    {
        if (source.isPlaying)
        {
            if (!enableMusic)
            {
                if (enableFade)
                    source.volume = Mathf.Lerp(source.volume, 0, Time.deltaTime * fadeSpeed);
                else
                    source.volume = 0;
            }
            else if (Mathf.Abs(source.volume - volume) >= 0.02f)
            {
                // Lerp covers a fraction deltaTime * fadeSpeed of the remaining gap each frame, so
                // the volume approaches the target without reaching it exactly. The 0.02 threshold
                // ends the fade. For example, with target 0.5, source 0, fadeSpeed 1 and 60 fps,
                // the first frame gives about 0.0083.
                if (enableFade)
                    source.volume = Mathf.Lerp(source.volume, volume, Time.deltaTime * fadeSpeed);
                else
                    source.volume = volume;
            }
            else if (volume == 0)
            {
                // The source stops only when the target is 0 and the level is already within 0.02
                // of it.
                source.Stop();
            }
        }
        else if (volume > 0)
        {
            // While volume is above zero, this also restarts a non-looping clip after it has
            // ended.
            source.Play();
        }
    }
    #endregion

    #region Callbacks

    void OnTapSoundButtonEvent(GameObject go)
    {
        enableMusic = !enableMusic;
    }

    void OnChangeGameStatus(GameplayStatus gameStatus)
    {
        // Statuses other than these four leave the target volume unchanged.
        if (gameStatus == GameplayStatus.SinglePlayerPlay)
        {
            Instance.volume = Consts.gameVolume;
        }
        else if (gameStatus == GameplayStatus.SinglePlayerOver || gameStatus == GameplayStatus.SinglePlayerOverHighScore
            || gameStatus == GameplayStatus.SinglePlayerPause)
        {
            Instance.volume = Consts.menuVolume;
        }
    }
    #endregion
}
