/*
 * Keeps fixed pools of 2D and 3D AudioSources, cloned from resource prefabs under one child
 * object. The getters hand out the first source that is not playing, or null when all are busy.
 * Update moves each playing 3D source to the transform it was given, every frame. InitPools must
 * run first, because the arrays are only created there.
 */
using UnityEngine;

public class AudioSourcePool : MonoBehaviour
{

    int _poolSize2D;
    int _poolSize3D;

    GameObject _audioSourcePool;
    Transform _audioSourcePoolTransform;

    AudioSource[] _audioSources2D;
    AudioSource[] _audioSources3D;

    /// <summary>
    /// Parallel to _audioSources3D: entry i is the transform that source i follows.
    /// </summary>
    Transform[] _followTransforms;

    private bool isPoolsInitialized = false;

    public void InitPools(int audioPoolSize2D = 5, int audioPoolSize3D = 5)
    {
        // Pools are built only once; a second call just logs a warning and leaves the existing
        // sizes.
        if (!isPoolsInitialized)
        {
            _poolSize2D = audioPoolSize2D;
            _poolSize3D = audioPoolSize3D;

            // This one container holds both the 3D and the 2D sources.
            _audioSourcePool = new GameObject("Pooled3DAudioSources");
            _audioSourcePool.transform.parent = this.transform;
            _audioSourcePoolTransform = _audioSourcePool.transform;

            _audioSources2D = new AudioSource[_poolSize2D];
            _audioSources3D = new AudioSource[_poolSize3D];
            _followTransforms = new Transform[_poolSize3D];

            for (int i = 0; i < _poolSize3D; i++)
            {
                AudioSource newSource = GameObject.Instantiate<AudioSource>(Resources.Load<AudioSource>("Pooled3DAudioSource"));
                newSource.transform.parent = _audioSourcePoolTransform;
                _audioSources3D[i] = newSource;
            }

            for (int i = 0; i < _poolSize2D; i++)
            {
                AudioSource newSource = GameObject.Instantiate<AudioSource>(Resources.Load<AudioSource>("Pooled2DAudioSource"));
                newSource.transform.parent = _audioSourcePoolTransform;
                _audioSources2D[i] = newSource;
            }
            isPoolsInitialized = true;
        } else
        {
            Debug.LogWarning("AudioSourcePool has already been initialized!");
        }
    }

    /// <summary>
    /// Linear scan in index order, e.g. with sources 0 and 1 playing, source 2 is returned with its
    /// pitch set. When every source is playing it returns null, so callers must check.
    /// </summary>
    public AudioSource GetPooled2DAudioSource(float pitch = 1)
    {
        AudioSource source = null;

        for (int i = 0; i < _poolSize2D; i++)
        {
            if (!_audioSources2D[i].isPlaying)
            {
                source = _audioSources2D[i];
                source.pitch = pitch;
                break;
            }
        }
        return source;
    }

    public AudioSource GetPooled3DAudioSource(Transform followTransform)
    {
        AudioSource source = null;

        for (int i = 0; i < _poolSize3D; i++)
        {
            if (!_audioSources3D[i].isPlaying)
            {
                // Stored even when null, which clears an old follow target so Update stops moving
                // this source.
                _followTransforms[i] = followTransform;
                if (followTransform != null)
                {
                    // Snaps the source into place right away, so the sound starts at the right
                    // spot before the next Update.
                    _audioSources3D[i].transform.position = followTransform.position;
                }
                source = _audioSources3D[i];
                break;
            }
        }

        return source;
    }

    private void Update()
    {
        if (isPoolsInitialized)
        {
            for (int i = 0; i < _audioSources3D.Length; i++)
            {
                // Only playing sources are moved; a finished source keeps its last position until
                // it is handed out again.
                if (_audioSources3D[i].isPlaying)
                {
                    if (_audioSources3D[i].transform != null)
                    {
                        if (_followTransforms != null)
                        {
                            if (_followTransforms[i] != null)
                            {
                                _audioSources3D[i].transform.position = _followTransforms[i].position;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Needs InitPools to have run, because the arrays are created there.
    /// </summary>
    public void StopAllSounds()
    {
        foreach (AudioSource source in _audioSources3D)
        {
            source.Stop();
        }

        foreach (AudioSource source in _audioSources2D)
        {
            source.Stop();
        }
    }

    public void ReturnToPool(AudioSource audioSource)
    {
        if (audioSource != null)
        {
            // Only a playing source is stopped and moved back to the origin. Its follow entry is
            // left as it is, and Update skips it once the source stops playing.
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
                audioSource.transform.position = Vector3.zero;
            }
        }
    }
}
