/*
 * Each public method finds the animal's audio set for the serialized animal type. It picks a
 * random clip of the requested kind, either eat, idle or happy, and plays it in 3D at this
 * object's transform.
 */
using UnityEngine;

/// <summary>Plays an animal's eat, idle and happy sounds at its position (AnimalAudioManager's clips through IxrinixAudioManager).</summary>
public class EventAudio : MonoBehaviour
{
    [SerializeField]
    private AnimalAudioManager.AnimalType animalAudioType;

    public AnimalAudioManager.AnimalType AnimalAudioType
    {
        get { return animalAudioType; }
        set { animalAudioType = value; }
    }

    public void PlayAnimalEat3DAudio()
    {
        Play(GetAnimalAudio().RandomEat());
    }

    public void PlayAnimalIdle3DAudio()
    {
        Play(GetAnimalAudio().RandomIdle());
    }

    public void PlayAnimalHappy3DAudio()
    {
        Play(GetAnimalAudio().RandomHappy());
    }

    private AnimalAudio GetAnimalAudio()
    {
        // The audio set is looked up on every call, so a change to AnimalAudioType applies to the
        // next sound played.
        return AnimalAudioManager.Instance.GetAnimalAudio(AnimalAudioType);
    }

    private void Play(AudioClip clip)
    {
        IxrinixAudioManager.Instance.PlaySFX3D(clip, transform);
    }
}
