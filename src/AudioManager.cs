/*
 * Keeps one persistent audio controller that holds the music and sound-effect switches, saves them
 * in PlayerPrefs, and changes mixer snapshots. Music is switched by enabling its sources, and
 * effects by the mixer's sfxVolume parameter.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    public AudioMixer audioMixer;
    public AudioMixerSnapshot menuSnapshot;
    public AudioMixerSnapshot gameplaySnapshot;
    public AudioMixerSnapshot pausedSnapshot;
    public AudioMixerSnapshot wastedSnapshot;
    public AudioSource[] musicSources;
    public AudioSource clickAudioSource;
    bool _musicOn;
    bool _sfxOn;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // The backing fields are set first, so the setters see no change and write no prefs, yet
        // they still apply the saved state to the sources and mixer. Both switches default to on.
        musicOn = _musicOn = PlayerPrefs.GetInt ("music_on", 1) == 1;
        sfxOn = _sfxOn = PlayerPrefs.GetInt("sfx_on", 1) == 1;
        foreach (AudioSource source in musicSources)
        {
            // Music and the click keep playing when AudioListener is paused, and music also
            // ignores the listener volume.
            source.ignoreListenerPause = true;
            source.ignoreListenerVolume = true;
        }
        clickAudioSource.ignoreListenerPause = true;
    }

    public static void PlayClick()
    {
        if (instance != null)
        {
            instance._PlayClick();
        }
    }

    void _PlayClick()
    {
        clickAudioSource.Play();
    }

    public bool musicOn
    {
        get
        {
            return _musicOn;
        }
        set
        {
            // Music
            foreach (AudioSource source in musicSources)
            {
                source.enabled = value;
            }
            if (_musicOn != value)
            {
                PlayerPrefs.SetInt("music_on", value ? 1 : 0);
                PlayerPrefs.Save();
                _musicOn = value;
            }
        }
    }

    public bool sfxOn
    {
        get
        {
            return _sfxOn;
        }
        set
        {
            // 0 dB is full volume and -80 dB is effectively silent.
            audioMixer.SetFloat("sfxVolume", value ? 0 : -80);
            if (_sfxOn != value)
            {
                PlayerPrefs.SetInt("sfx_on", value ? 1 : 0);
                PlayerPrefs.Save();
                _sfxOn = value;
            }
        }
    }

    public void SetMusicMixerSnapshot (AudioMixerSnapshot snapshot)
    {
        // Time.timeScale is set to 1 only for the transition and then restored, so a caller's
        // scale, such as 0 while paused, is unchanged afterward.
        float timeScale = Time.timeScale;
        Time.timeScale = 1;
        snapshot.TransitionTo(0);
        Time.timeScale = timeScale;
    }
}
