// Stand-in for the Unity engine: audio (clips, sources, the listener's pause, mixers and snapshots). Nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;

        public void Play() { }

        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();

        // Stand-in: the snapshot last transitioned to.
        public AudioMixerSnapshot snapshot;

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        // Stand-in constructor: a snapshot of that mixer.
        public AudioMixerSnapshot(AudioMixer mixer) { audioMixer = mixer; }

        public AudioMixer audioMixer { get; private set; }

        public void TransitionTo(float timeToReach) { audioMixer.snapshot = this; }
    }
}
