/*
 * Keeps background music playing by checking the AudioSource on every TiminigUpdate.myUpdate tick
 * while enabled. When nothing is playing, game and test-base modes load a random clip named "0" to
 * "5" from the "music" bundle, and menu and base-change modes load the clip "one". Each new clip
 * is an instantiated copy assigned to the source and played at once.
 */
using UnityEngine;

public class AudioAmbient : MonoBehaviour
{
    public static AudioAmbient instance;

    bool start;
    AudioSource source;
    float lenghtSound;

    private void OnEnable()
    {
        // Subscribed and unsubscribed in pairs, so a disabled object receives no ticks.
        TiminigUpdate.myUpdate += _Update;
    }

    private void OnDisable()
    {
        TiminigUpdate.myUpdate -= _Update;
    }

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    void PlayInGame()
    {
        // The integer Random.Range excludes its upper bound, so the name is "0" through "5".
        AudioClip clip = Instantiate(RuntimeResources.assets["music"].LoadAsset<AudioClip>(Random.Range(0, 6).ToString()));
        source.clip = clip;
        source.Play();
    }

    void _Update()
    {
        // The two mode checks are disjoint, so at most one clip starts per tick.
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase) //In game
        {
            if (!source.isPlaying)
            {
                PlayInGame();
            }
        }
        if (ControlGame._typeGame == ControlGame.TypeGame.Menu || ControlGame._typeGame == ControlGame.TypeGame.ChangeBase) //Main Menu
        {
            if (!source.isPlaying)
            {
                PlayInMenu();
            }
        }
    }

    void PlayInMenu()
    {
        AudioClip clip = Instantiate(RuntimeResources.assets["music"].LoadAsset<AudioClip>("one"));
        lenghtSound = clip.length;
        source.clip = clip;
        source.Play();
    }
}
