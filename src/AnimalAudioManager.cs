/*
 * Keeps one scene-wide instance that maps an animal type to its inspector-assigned AnimalAudio
 * set. Awake registers the first instance in the static field and removes later copies.
 * GetAnimalAudio then reads the clip sets from that registered instance, so Awake must have run
 * before any lookup.
 */
using UnityEngine;

public class AnimalAudioManager : MonoBehaviour
{
    public enum AnimalType
    {
        none,
        Cow,
        Horse,
        Zebra,
        Giraffe,
        Hippo,
        Crocodile,
        Monkey
    }

    public AnimalAudio cow;
    public AnimalAudio horse;
    public AnimalAudio zebra;
    public AnimalAudio giraffe;
    public AnimalAudio hippo;
    public AnimalAudio crocodile;
    public AnimalAudio monkey;

    private static AnimalAudioManager _instance;
    public static AnimalAudioManager Instance
    {
        get { return _instance; }
    }

    private AnimalAudioManager()
    {
    }

    /// <summary>
    /// The first instance to wake claims the static slot; Destroy(this) on a duplicate removes only
    /// this component, leaving its GameObject in place.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogWarning("Destroyed duplicate singleton", this);
            Destroy(this);
        }
    }

	public AnimalAudio GetAnimalAudio(AnimalType animalAudioType)
	{
		AnimalAudio animalAudio;

		// Fields are read from the registered instance rather than from this object;
		// AnimalType.none and any unlisted value return null.
		switch(animalAudioType)
		{
            case AnimalType.Cow:
                animalAudio = _instance.cow;
                break;
            case AnimalType.Horse:
                animalAudio = _instance.horse;
                break;
            case AnimalType.Giraffe:
                animalAudio = _instance.giraffe;
                break;
            case AnimalType.Zebra:
                animalAudio = Instance.zebra;
                break;
            case AnimalType.Crocodile:
                animalAudio = Instance.crocodile;
                break;
            case AnimalType.Hippo:
                animalAudio = Instance.hippo;
                break;
            case AnimalType.Monkey:
                animalAudio = Instance.monkey;
                break;
                default:
                    animalAudio = null;
                        break;
		}

        return animalAudio;
	}
}
