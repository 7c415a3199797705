/*
 * Shows a single rotate/flip button that floats above a part. The button is created lazily from a
 * prefab and is hidden again later. Show parents it to the part and fades it in, then
 * StayVisibleAWhile keeps it up for visibleTime. After that it fades out and HideImmediate
 * deactivates it. Before starting either coroutine, the code stops both, so at most one fade or
 * wait runs at a time. Leaving play mode hides the button at once.
 */
using System.Collections;
using UnityEngine;

public class RotationButton : MonoBehaviour
{
	private static RotationButton instance;

	/// <summary>
	/// The first access instantiates the prefab. The static methods test the raw field first, so
	/// hiding never creates the button.
	/// </summary>
	private static RotationButton Instance
	{
		get
		{
			if (instance == null)
			{
				var buttonGroup = (GameObject)Instantiate(Resources.Load("GUI/PartFlipButton"));
				instance = buttonGroup.AddComponent<RotationButton>();
				instance.mGameObject = buttonGroup;
				instance.mTransform = buttonGroup.transform;
				instance.renderers = buttonGroup.GetComponentsInChildren<SpriteRenderer>();
			}

			return instance;
		}
	}
	private GameObject mGameObject;
	private Transform mTransform;
	private SpriteRenderer[] renderers;
	private Coroutine fadeRoutine;
	private Coroutine visibleRoutine;
	private Part currentlyAttachedToPart;
	private float fadeTime = 0.5f;
	private float visibleTime = 2f;

	void Start()
	{
		// Start runs after AddComponent in the Instance getter, so the subscription begins with
		// the first creation.
		GameEventManager.onSwitchedGameStateEvent += OnSwitchedGameStateEvent;
	}

	void OnSwitchedGameStateEvent(GameState oldGameState, GameState newGameState)
	{
		if( oldGameState == GameState.PlayMode )
			HideImmediate();
	}

	/// <summary>
	/// Shows the rotation button.
	/// </summary>
	/// <param name="part">Target.</param>
	public static void Show(Part part)
	{
		// Nothing is shown for a null part, for a part that belongs to a set, or for a part that
		// can neither rotate nor flip.
		if ((part != null) && !TrainSetButton.IsPartOfSet(part))
		{
			if (part.CanRotate || part.CanFlip)
			{
				// Simply stay shown if it's being showed.
				if( instance != null && instance.currentlyAttachedToPart == part )
				{
					if( instance.mGameObject.activeSelf )
					{
						Instance.FadeFromCurrentAlphaTo( 1f, Instance.StayVisibleAWhile );
					}
					else
					{
						Instance.mGameObject.SetActive( true );
						Instance.Fade( 0f, 1f, Instance.StayVisibleAWhile );
					}
				}
				else
				{
					Instance.mGameObject.SetActive(true);
					// The button sits 10 units up along the part's local axis and follows the
					// part.
					Instance.mTransform.parent = part.Transform;
					Instance.mTransform.localPosition = Vector3.up * 10.0f;
					Instance.mTransform.localScale = Vector3.one;
					Instance.Fade( 0f, 1f, Instance.StayVisibleAWhile );
				}
				Instance.currentlyAttachedToPart = part;
			}
		}
	}

	private static void HideWithFade()
	{
		if( instance != null )
		{
			Instance.FadeFromCurrentAlphaTo( 0f, HideImmediate );
		}
	}

	public static void HideImmediate()
	{
		if( instance != null )
		{ 
			// Unparenting before deactivating means that destroying the part does not also destroy
			// the button.
			Instance.mTransform.parent = null;
			Instance.StopCurrentFade();
			Instance.StopVisibleRoutine();
			Instance.currentlyAttachedToPart = null;
			Instance.mGameObject.SetActive( false );
		}
	}

	private void Fade( float fromAlpha, float toAlpha, System.Action onComplete )
	{
		StopCurrentFade();
		StopVisibleRoutine();
		// On an inactive object no coroutine starts, so onComplete does not run.
		if( mGameObject.activeInHierarchy )
			fadeRoutine = StartCoroutine( FadeRoutine( fromAlpha, toAlpha, fadeTime, onComplete ) );
	}

	private void FadeFromCurrentAlphaTo( float toAlpha, System.Action onComplete )
	{
		var from = renderers[0].color.a;
		// The duration scales with the remaining alpha distance. For example, fading from 0.4 to 1
		// takes 0.5 × 0.6 = 0.3 s.
		var time = fadeTime * Mathf.Abs( toAlpha - from );

		StopCurrentFade();
		StopVisibleRoutine();
		fadeRoutine = StartCoroutine( FadeRoutine( from, toAlpha, time, onComplete ) );
	}

	private IEnumerator FadeRoutine( float fromAlpha, float toAlpha, float time, System.Action onComplete )
	{
		float elapsedTime = 0f;
		
		// Every renderer is tinted pure white, with only the alpha animated.
		var currentColor = Color.white;
		var currentAlpha = fromAlpha;
		while( elapsedTime < time )
		{
			float t = (elapsedTime/time);
			currentAlpha = Mathf.Lerp( fromAlpha, toAlpha, t );
			currentColor.a = currentAlpha;
			for  (int i = 0; i < renderers.Length; i++)
				renderers[i].color = currentColor;

			yield return null;
			elapsedTime += Time.smoothDeltaTime;
		}
		
		fadeRoutine = null;

		// The callback is StayVisibleAWhile after a fade-in and HideImmediate after a fade-out.
		if (onComplete != null)
			onComplete();
	}

	private IEnumerator VisibleRoutine()
	{
		float elapsedTime = 0f;

		while( elapsedTime < visibleTime )
		{
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		visibleRoutine = null;
		FadeFromCurrentAlphaTo( 0f, HideImmediate );
	}

	private void StopCurrentFade()
	{
		if( fadeRoutine != null )
			StopCoroutine( fadeRoutine );

		fadeRoutine = null;
	}

	private void StopVisibleRoutine()
	{
		if( visibleRoutine != null )
			StopCoroutine( visibleRoutine );

		visibleRoutine = null;
	}

	private void StayVisibleAWhile()
	{
		StopCurrentFade();
		StopVisibleRoutine();
		visibleRoutine = StartCoroutine( VisibleRoutine() );
	}

	void OnDestroy()
	{
		// Clearing the static reference means the next Show builds a new button.
		instance = null;

		GameEventManager.onSwitchedGameStateEvent -= OnSwitchedGameStateEvent;
	}
}
