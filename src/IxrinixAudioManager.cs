/*
 * Plays background music and sound effects from one persistent instance. Awake keeps the first
 * copy across scene loads, starts music for the opening scene, adds the source pool and applies
 * the stored levels to the mixer. Later scene loads and game state switches pick the music track
 * and its mixer snapshot. PlaySFX overlaps one-shots on one shared source, while the 3D and
 * pitched calls borrow pooled sources and drop the clip when none is free.
 */
using UnityEngine;
using UnityEngine.Audio;

public class IxrinixAudioManager : MonoBehaviour
{
    public AudioMixer masterMixer;

    public AudioSource menuMusic;
    public AudioSource playMusic;
    public AudioSource buildMusic;

    public AudioSource sfx;

    private IxrinixAudioSourcePool _audioSourcePool;

    public AudioMixerSnapshot menuMusicSnapshot;
    public AudioMixerSnapshot playMusicSnapshot;
    public AudioMixerSnapshot buildMusicSnapshot;

    private static IxrinixAudioManager _instance;
    private string _lastLoadedScene;

    public static IxrinixAudioManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            // Recorded before the manual OnLevelWasLoaded call, so that call sees the same scene
            // as previous and current; e.g. in "Start", "Start" differs from "LevelMenu", so the
            // menu music begins.
            _lastLoadedScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            _instance = this;
            DontDestroyOnLoad(this);

            OnLevelWasLoaded(-1);
            _audioSourcePool = gameObject.AddComponent<IxrinixAudioSourcePool>();
            masterMixer.SetFloat("sfxLevel", VolumeConverter.LinearToDecibel(IxrinixSettingsWindow.GetStoredSfxLevel()));
            masterMixer.SetFloat("musicLevel", VolumeConverter.LinearToDecibel(IxrinixSettingsWindow.GetStoredMusicLevel()));

            // Removed again in OnDestroy, so a destroyed instance stops receiving state switches.
            GameEventManager.onSwitchedGameStateEvent += OnSwitchedGameState;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        Debug.Log("AudioSystemChangeMusic GO!");
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        switch (scene)
        {
            // First time game is loaded start music
            case "Start":
                // Moving between Start and LevelMenu leaves the menu music playing rather than
                // restarting it.
                if (_lastLoadedScene != "LevelMenu")
                {
                    Play(menuMusic, menuMusicSnapshot);
                }
                break;
            case "LevelMenu":
                if (_lastLoadedScene != "Start")
                {
                    Play(menuMusic, menuMusicSnapshot);
                }
                break;
            case "BuildScene":
                Play(buildMusic, buildMusicSnapshot);
                break;
        }
        _lastLoadedScene = scene;
    }

    void OnSwitchedGameState(GameState oldGameState, GameState newGameState)
    {
        switch (newGameState)
        {
            case GameState.BuildMode:
                // Build music is not restarted when coming back from TrainGarageMode, and entering
                // TrainGarageMode changes nothing.
                if (oldGameState != GameState.TrainGarageMode)
                    Play(buildMusic, buildMusicSnapshot);
                break;
            case GameState.PlayMode:
                Play(playMusic, playMusicSnapshot);
                break;
            case GameState.TrainGarageMode:
                break;
        }
    }

    void Play(AudioSource source, AudioMixerSnapshot snapShot)
    {
        // AudioSource.Play starts the clip from the beginning even if it is already playing, and a
        // zero-length transition switches the snapshot at once.
        source.Play();
        snapShot.TransitionTo(0f);
    }

    public void PlaySFX3D(AudioClip clip, Transform sourceTransform)
    {
        if (clip != null)
        {
            AudioSource audioSource = _audioSourcePool.GetPooled3DAudioSource(sourceTransform);

            if (audioSource != null)
            {
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }

    public void PlaySFX(AudioClip clip)
    {
        if (clip != null)
        {
            sfx.PlayOneShot(clip);
        }
    }

    public void PlaySFXWithPitch(AudioClip clip, float pitch)
    {
        if (clip != null)
        {
            // A pooled source is used because pitch belongs to the source; changing it on the
            // shared sfx source would affect every clip playing there.
            AudioSource audioSource = _audioSourcePool.GetPooled2DAudioSource(pitch);

            if (audioSource != null)
            {
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }

    private void OnDestroy()
    {
        GameEventManager.onSwitchedGameStateEvent -= OnSwitchedGameState;
    }

    void Update()
    {
    }
}
