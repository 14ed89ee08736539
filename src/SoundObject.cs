using UnityEngine;

/// <summary>
/// One sound effect: an AudioSource on its own object under the given parent, moved to where the
/// sound happens before it plays.
/// </summary>
public class SoundObject
{
    public AudioSource source;

    private GameObject _sourceGO;

    public SoundObject(AudioClip clip, string name, float volume, Transform parent)
    {
        _sourceGO = new GameObject(name);
        _sourceGO.transform.parent = parent;
        source = _sourceGO.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.playOnAwake = false;
    }

    public void PlaySound(Vector3 position)
    {
        _sourceGO.transform.position = position;
        source.Play();
    }
}
