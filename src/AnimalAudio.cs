/*
 * Holds an animal's happy, eat and idle clip sets and picks one at random on request, returning
 * null when the chosen set is missing or empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AnimalAudio
{
	public AudioClip[] happy;
	public AudioClip[] eat;
	public AudioClip[] idle;

    public AudioClip RandomHappy()
    {
        return RandomAudio(happy);
    }

    public AudioClip RandomEat()
    {
        return RandomAudio(eat);
    }

    public AudioClip RandomIdle()
    {
        return RandomAudio(idle);
    }

    private AudioClip RandomAudio(AudioClip[] clips)
    {
        AudioClip clip = null;
        if (clips != null && clips.Length > 0)
        {
            // Integer Range excludes its upper bound, so indices 0 to Length - 1 can come out.
            clip = clips[UnityEngine.Random.Range(0, clips.Length)];
        }

        return clip;
    }
}
