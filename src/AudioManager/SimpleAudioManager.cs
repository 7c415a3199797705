using UnityEngine;
using UnityEngine.Audio;

public class SimpleAudioManager : MonoBehaviour
{
    /// <summary>
    /// Static instance (singleton) for easier and more efficient calls
    /// </summary>
    private static SimpleAudioManager _instance;

    private AudioSource _audioSource;

    public static SimpleAudioManager Instance
    {
        get {

            // Built on first access, so no scene setup is needed. The object is not kept across
            // scene loads, so the next access after a load builds a new one.
            if (_instance == null)
            {
                GameObject go = new GameObject("SimpleAudioManager (Gen)");
                _instance = go.AddComponent <SimpleAudioManager>();
                _instance._audioSource = _instance.gameObject.AddComponent<AudioSource>();
                AudioMixer mixer = Resources.Load<AudioMixer>("BC2_MasterMixer");
                // Output goes to the first group matching this path so the SFX volume setting
                // applies.
                _instance._audioSource.outputAudioMixerGroup = mixer.FindMatchingGroups("Master/SFXSetting/SFX")[0];
            }
            return _instance;
        }
    }

    /// <summary>
    /// Play the given sound effect once and return the length of the clip
    /// </summary>
    public float Play(AudioClip clip, float volume = 1f)
    {
        float clipLength = 0;
        if (clip != null)
        {
            clipLength = clip.length;
            _instance._audioSource.PlayOneShot(clip, volume);
        }
        return clipLength;
    }

    private void OnDestroy()
    {
        // Clearing the reference lets the next Instance access build a fresh object.
        _instance = null;
    }

}
