/*
 * Pre-creates ten 2D and ten 3D audio sources and hands out the first one not currently playing,
 * or null when all are busy. A 3D source can be tied to a transform, and Update moves each playing
 * 3D source to that transform every frame so the sound follows a moving object. Only isPlaying is
 * read, so a source is free again as soon as its clip ends or it is stopped.
 */
using UnityEngine;

public class IxrinixAudioSourcePool : MonoBehaviour
{
    public static IxrinixAudioSourcePool _instance;

    private GameObject _audioSourcePool = null;
    private Transform _audioSourcePoolTransform = null;
    private AudioSource[] _audioSources2D = null;
    private AudioSource[] _audioSources3D = null;
    private Transform[] _followTransforms = null;
    private int _poolSize3D = 10;
    private int _poolSize2D = 10;

    private IxrinixAudioSourcePool()
    {
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // One container holds both the 3D and the 2D sources, parented under this component's
            // object.
            _audioSourcePool = new GameObject("Pooled3DAudioSources");
            _audioSourcePool.transform.parent = transform;
            _audioSourcePoolTransform = _audioSourcePool.transform;

            _audioSources2D = new AudioSource[_poolSize2D];
            _audioSources3D = new AudioSource[_poolSize3D];
            _followTransforms = new Transform[_poolSize3D];

            AudioSource tmpSource;
            // Make n 3DAudioSources
            for (int i = 0; i < _poolSize3D; i++)
            {
                // Each prefab is loaded from Resources and instantiated once per slot.
                tmpSource = Instantiate(Resources.Load<AudioSource>("Sound/IxrinixPooled3DAudioSource"));
                tmpSource.transform.parent = _audioSourcePoolTransform;
                _audioSources3D[i] = tmpSource;
            }

            for (int i = 0; i < _poolSize2D; i++)
            {
                tmpSource = Instantiate(Resources.Load<AudioSource>("Sound/IxrinixPooled2DAudioSource"));
                tmpSource.transform.parent = _audioSourcePoolTransform;
                _audioSources2D[i] = tmpSource;
            }
        }
        else
        {
            Debug.LogWarning("Destroyed duplicate singleton", this);
            Destroy(this);
        }
    }

    public AudioSource GetPooled2DAudioSource(float pitch = 1f)
    {
        AudioSource audioSource = null;

        // A source handed out but not yet played still reads as not playing, so two calls before
        // Play can return the same source.
        for (int i = 0; i < _poolSize2D; i++)
        {
            if (!_audioSources2D[i].isPlaying)
            {
                audioSource = _audioSources2D[i];
                audioSource.pitch = pitch;
                break;
            }
        }

        return audioSource;
    }

    public AudioSource GetPooled3DAudioSource(Transform followTransform)
    {
        AudioSource audioSource = null;

        for (int i = 0; i < _poolSize3D; i++)
        {
            if (!_audioSources3D[i].isPlaying)
            {
                // The follow target is overwritten even with null, so a reused slot never follows
                // its previous owner; with null the source stays where it was placed.
                _followTransforms[i] = followTransform;
                if (followTransform != null)
                {
                    _audioSources3D[i].transform.position = followTransform.position;
                }
                audioSource = _audioSources3D[i];
                break;
            }
        }

        return audioSource;
    }

    void Update()
    {
        for (int i = 0; i < _audioSources3D.Length; i++)
        {
            // Unity's overloaded equality makes a destroyed transform compare equal to null, so a
            // source stops following an object destroyed mid-sound.
            if (_audioSources3D[i].isPlaying && _audioSources3D[i].transform != null && _followTransforms != null && _followTransforms[i] != null)
            {
                _audioSources3D[i].transform.position = _followTransforms[i].position;
            }
        }
    }

    public void StopAllSounds()
    {
        foreach (var _audioSource in _audioSources3D)
        {
            _audioSource.Stop();
        }

        foreach (var _audioSource in _audioSources2D)
        {
            _audioSource.Stop();
        }
    }

    public void ReturnToPool(AudioSource audioSource)
    {
        // A stopped source is already available, so only a playing one needs stopping; it is also
        // moved back to the origin.
        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Stop();
            audioSource.transform.position = Vector3.zero;
            return;
        }
    }
}
