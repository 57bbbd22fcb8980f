/*
 * Keeps the first AudioManager in Instance and, on Awake, gives each AudioSound entry its own
 * AudioSource on this object, copying clip and volume, so Play(index) starts a sound by its array
 * position.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class AudioSound
{
    public AudioClip clip;
    public float volume;

    public AudioSource source;
}

public class AudioManager : MonoBehaviour
{
    public AudioSound[] sounds;
    public static AudioManager Instance;

    void Awake()
    {

        if(Instance == null)
        {
            Instance = this;
        } else
        {
            Destroy(gameObject);
        }
     
        DontDestroyOnLoad(this);
        foreach (AudioSound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
        }
    }

    public void Play(int index)
    {
        sounds[index].source.Play();
    }
}
