// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener and UnityEngine.Audio's mixer. Sources keep their state;
// each sound that starts, each mixer level set and each snapshot moved to is printed (the speaker's stand-in). Blank clips
// last no time, so only looping sources keep playing.
using System;
using System.Collections.Generic;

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
        [NonSerialized] bool playing;
        [NonSerialized] float startTime;

        public bool isPlaying { get { return playing && (loop || clip != null && Time.time < startTime + clip.length); } }
        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Print(clip);
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { Print(clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Print(clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { if (clip != null) Console.WriteLine("[Sound] " + clip.name + " at " + position); }
        void Print(AudioClip played) { if (played != null) Console.WriteLine("[Sound] " + played.name + " from " + name); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// This only prints, while Unity blends to the snapshot over timeToReach seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { Console.WriteLine("[Mixer] snapshot " + name); }
    }

    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, Object> children = new Dictionary<string, Object>();

        /// <summary>
        /// This is always true, while Unity returns false when no exposed parameter has that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            Console.WriteLine("[Mixer] " + name + " " + value.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + " dB");
            return true;
        }
        /// <summary>
        /// Unity gives nothing for an unknown name, but this stub makes a snapshot or group for any
        /// name and returns that same one next time.
        /// </summary>
        public AudioMixerSnapshot FindSnapshot(string name) { return Child<AudioMixerSnapshot>("snapshot:" + name, name); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new[] { Child<AudioMixerGroup>("group:" + subPath, subPath) }; }

        T Child<T>(string key, string childName) where T : Object, new()
        {
            if (!children.TryGetValue(key, out Object child))
            {
                child = new T { name = childName };
                children[key] = child;
            }
            return (T)child;
        }
    }
}
