/*
 * Exposes an inspector-assigned AudioListener through a static Instance set in Awake, so the most
 * recently woken component wins.
 */
using UnityEngine;

public class AudioListenerReference : MonoBehaviour
{
    public AudioListener audioListener;

    private static AudioListenerReference _instance;
    public static AudioListenerReference Instance
    {
        get { return _instance; }
    }

	void Awake ()
	{
	    _instance = this;
	}
}
