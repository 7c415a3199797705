/*
 * Shows a frame-rate readout that is averaged over a fixed interval and colored by value. It stays
 * alive across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
	public Text uiText;
	public float updateInterval = 0.5F;
 
	private float accum;
	private int frames;
	private float timeleft;

	void Start()
	{
		if(uiText == null)
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			// Without a text target, the component disables itself so Update never runs.
			enabled = false;
			return;
		}
		
		timeleft = updateInterval;
		DontDestroyOnLoad(this);
	}
 
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its own rate. With timeScale 1 at 60 frames per second, 30 frames in 0.5
		// s each add 60, giving an average of 60.
		accum += Time.timeScale/Time.deltaTime;
		frames++;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS", fps);

			uiText.text = format;
			 
			// Below 10 the text is red, from 10 to below 30 yellow, and 30 or more green.
			if(fps < 10)
				uiText.color = Color.red;
			else 
			if(fps < 30)
				uiText.color = Color.yellow;
			else
				uiText.color = Color.green;
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}

}
