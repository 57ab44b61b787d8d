/*
 * Plays and stops named sounds through one persistent manager. Awake gives every configured Sound
 * its own AudioSource on the manager's object and routes it to its mixer group, or to the default
 * group when none is set. It then links each Sound to the source of the sound named in its
 * nameAddiction. The static Play and Stop calls go to the single instance. That instance finds the
 * Sound by name, resets volume and pitch from its settings, then either plays a separate temporary
 * copy, acts only while the linked sound is silent, or plays or stops directly.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

[Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;

    public bool loop;
    public bool playOnAwake;
    /// <summary>
    /// When set, every Play spawns a separate object with its own source instead of reusing the
    /// shared one, so several plays can overlap.
    /// </summary>
    public bool instance;

    [Range(0f, 1f)]
    public float volume = 1;
    [Range(0f, 1f)]
    public float volumeVariance;

    [Range(-3f, 3f)]
    public float pitch = 1;
    [Range(0f, 1f)]
    public float pitchVariance;

    public AudioMixerGroup mixerGroup;

    [HideInInspector]
    public AudioSource source;

    [Space(10)]
    [Header("Addiction")]
    public string nameAddiction;
    /// <summary>
    /// Filled in Awake from the sound named in nameAddiction; while that source is playing, Play
    /// and Stop on this sound do nothing.
    /// </summary>
    [HideInInspector]
    public AudioSource addiction;
}
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    [SerializeField] AudioMixerGroup mixerGroupDefault;
    public Sound[] sounds;

    void Awake()
    {
        // The first manager to wake becomes the instance and survives scene loads; any later one
        // destroys its own object.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
            s.source.playOnAwake = s.playOnAwake;
            s.source.outputAudioMixerGroup = s.mixerGroup;
            if(s.source.outputAudioMixerGroup == null)
                s.source.outputAudioMixerGroup = mixerGroupDefault;
        }
        // Linking runs as a second pass because the target sound's AudioSource must already exist,
        // whatever its position in the array.
        foreach (Sound s in sounds)
        {
            if (s.nameAddiction != string.Empty)
            {
                Sound a = Array.Find(sounds, item => item.name == s.nameAddiction);
                if (a == null)
                {
                    Debug.LogError("Sound addiction: " + s.nameAddiction + " not found!");
                }
                else
                    s.addiction = a.source;
            }
        }
    }

    /// <summary>
    /// Requires an AudioManager to have run Awake first; otherwise instance is null and the call
    /// throws.
    /// </summary>
    public static void Play(string nameSound)
    {
        instance.Plays(nameSound);
    }

    public static void Stop(string nameSound)
    {
        instance.Stops(nameSound);
    }

    protected void Plays(string sound)
    {
        // Array.Find returns the first Sound with exactly this name, so a duplicate name further
        // down the array is never reached.
        Sound s = Array.Find(sounds, item => item.name == sound);
        if (s == null)
        {
            Debug.LogError("Sound: " + sound + " not found!");
            return;
        }
        s.source.volume = s.volume;
        s.source.pitch = s.pitch;

        if (s.instance)
        {
            GameObject g = new GameObject(s.name);
            AudioSource source = g.AddComponent<AudioSource>();
            source.clip = s.source.clip;
            source.loop = s.source.loop;
            source.playOnAwake = s.source.playOnAwake;
            source.outputAudioMixerGroup = s.source.outputAudioMixerGroup;
            if (source.outputAudioMixerGroup == null)
                source.outputAudioMixerGroup = mixerGroupDefault;

            source.Play();
            // The temporary object is destroyed after 5 seconds, which cuts off any clip longer
            // than that.
            Destroy(g, 5);
        }
        else if (s.addiction != null)
        {
            if (!s.addiction.isPlaying)
                s.source.Play();
        }
        else
            s.source.Play();
    }

    protected void Stops(string sound)
    {
        Sound s = Array.Find(sounds, item => item.name == sound);
        if (s == null)
        {
            Debug.LogError("Sound: " + sound + " not found!");
            return;
        }
        s.source.volume = s.volume;
        s.source.pitch = s.pitch;

        if (s.addiction != null)
        {
            if (!s.addiction.isPlaying)
                s.source.Stop();
        }
        else
            s.source.Stop();
    }



}
