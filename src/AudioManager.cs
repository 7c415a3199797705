using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Singleton that owns the music and sfx sources plus a pool of extra sources for pitched or
/// positioned effects.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioMixer masterMixer;

    public AudioSource music;
    public AudioSource sfx;

    public AudioMixerSnapshot musicSnapshot;
    public AudioMixerSnapshot noMusicSnapshot;

    private AudioSourcePool _audioSourcePool;

    public int audioPoolSize2D = 5;
    public int audioPoolSize3D = 5;

    /// <summary>
    /// Static instance (singleton) for easier and more efficient calls
    /// </summary>
    private static AudioManager _instance;

    public static AudioManager Instance { get { return _instance; } }

	private void Awake()
    {
        //singleton
        if (_instance == null)
        {
            // The first instance wins. Later copies, for example from reloading the menu scene,
            // destroy their own GameObject in the else branch.
            _instance = this;
            if (AppSettings.UsesAudioManager)
            {
                DontDestroyOnLoad(this);
            } else
            {
                Debug.LogWarning("AudioManager will only live in the Menu scene and then be destroyed. This can be changed in APP_SETTINGS.");
            }


            // The pool is built only on the surviving instance, so duplicates never create extra
            // pooled sources.
            _audioSourcePool = gameObject.AddComponent<AudioSourcePool>();
            _audioSourcePool.InitPools(audioPoolSize2D, audioPoolSize3D);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Stored levels are linear but the mixer parameters take decibels, e.g. 0.5 becomes about
        // -6 dB.
        masterMixer.SetFloat("sfxLevel", VolumeConverter.LinearToDecibel(IxrinixSettingsWindow.GetStoredSfxLevel()));
        masterMixer.SetFloat("musicLevel", VolumeConverter.LinearToDecibel(IxrinixSettingsWindow.GetStoredMusicLevel()));

    }

    /// <summary>
    /// Will play the given AudioSource and fade in over given time.
    /// </summary>
    /// <param name="source">Audio to play</param>
    /// <param name="snapShot">Snapshot to fade to</param>
    private void Play(AudioSource source, AudioMixerSnapshot snapShot, float timeToReach = 0.5f)
    {
        source.Play();
        snapShot.TransitionTo(timeToReach);
    }

    /// <summary>
    /// Play the given sound effect in 3D space at the given transform
    /// </summary>
    public void PlaySFX3D(AudioClip clip, Transform sourceTransform)
    {
        if (clip != null)
        {
            // Returns null when every pooled 3D source is playing, and the clip is then not
            // played.
            AudioSource source = _audioSourcePool.GetPooled3DAudioSource(sourceTransform);
            if (source != null)
            {
                source.clip = clip;
                source.Play();
            }
        }
    }

    /// <summary>
    /// Will play the given clip once on the sfx source
    /// </summary>
    /// <param name="clip"></param>
    public void PlaySFX(AudioClip clip)
    {
        if (clip != null)
        {
            // PlayOneShot lets several clips overlap on the single sfx source.
            sfx.PlayOneShot(clip);
        }
    }

    public void PlaySFXWithPitch(AudioClip clip, float pitch)
    {
        if (clip != null)
        {
            // Pitch goes on a pooled source so it does not change other effects sharing the sfx
            // source.
            AudioSource source = _audioSourcePool.GetPooled2DAudioSource(pitch);
            if (source != null)
            {
                source.clip = clip;
                source.Play();
            }
        }
    }

    /// <summary>
    /// Will fade out the sounds over the given time.
    /// </summary>
    /// <param name="timeToReach"></param>
    public void FadeOutMusic(float timeToReach = 5f)
    {
        noMusicSnapshot.TransitionTo(timeToReach);
    }

    /// <summary>
    /// Will play the music with an optional fade in time
    /// </summary>
    /// <param name="timeToReach">Fade in time</param>
    public void PlayMusic(float timeToReach = 0.5f)
    {
        // Calling Play again would restart the track, so when it is already playing only the
        // snapshot fade is redone.
        if (!music.isPlaying)
        {
            music.Play();
        }
        musicSnapshot.TransitionTo(timeToReach);
    }

}
