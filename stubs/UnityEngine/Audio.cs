// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener and UnityEngine.Audio's mixer (their sound comes with the music issue).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get { throw new NotImplementedException("AudioSource: issue 11"); } }
        public void Play() { throw new NotImplementedException("AudioSource: issue 11"); }
        public void Stop() { throw new NotImplementedException("AudioSource: issue 11"); }
        public void PlayOneShot(AudioClip clip) { throw new NotImplementedException("AudioSource: issue 11"); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { throw new NotImplementedException("AudioSource: issue 11"); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { throw new NotImplementedException("AudioSource: issue 11"); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { throw new NotImplementedException("AudioMixerSnapshot: issue 11"); }
    }

    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value) { throw new NotImplementedException("AudioMixer: issue 11"); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { throw new NotImplementedException("AudioMixer: issue 11"); }
    }
}
