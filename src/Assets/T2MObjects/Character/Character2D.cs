/*
 * Drives a 2D UI character: it plays animator triggers on global animation events or when the
 * player clicks it, and shows speech bubbles built from prefabs loaded from Resources. During a
 * tutorial, a character whose root has no TutorialCharacter hides itself, waits for the
 * tutorial-ended event, then waits for the next switch into play mode before showing again. Flags
 * track those temporary subscriptions so OnDestroy removes only the handlers still attached.
 */
using UnityEngine;

public class Character2D : MonoBehaviour
{

	/// <summary>
	/// Each name is passed to the animator through ToString, so it must match an animator parameter
	/// name exactly.
	/// </summary>
	public enum AnimationType
	{
		Happy,
		Wave,
		Suprised,
		Talk,
		SpeachBubble,
	}

	public Transform speechBubbleContentGroup;

	private Animator character2DAnimator;

	/// <summary>
	/// Blocks a new bubble from the event while one is showing.
	/// </summary>
	private bool isShowingSpeechbubble = false;

	private RectTransform _rTransform;

	bool isListeningForTutorialEndedEvent;
	bool isListeningForswitchedGameStateEvent;

	private void Awake()
	{
		// These stay subscribed while the object is inactive, which is why both handlers check
		// activeInHierarchy.
		GameEventManager.onPlayCharacter2DAnimation += OnPlayCharacter2DAnimation;
		GameEventManager.onCharacter2DShowSpeechBubbleEvent += HandleShowSpeechBubbleEvent;
		character2DAnimator = gameObject.GetComponentInChildren<Animator>();
		_rTransform = gameObject.GetComponent<RectTransform>();
	}

	void Start()
	{
		//disable if I am not the tutorial character during tutorial
		if (Tutorial.TutorialInProgress && transform.root.GetComponent<TutorialCharacter>() == null)
		{
			gameObject.SetActive(false);
			TutorialEventManager.Instance.onTutorialEndedEvent += HandleTutorialEndedEvent;
			isListeningForTutorialEndedEvent = true;
		}
	}

	public void HandleTutorialEndedEvent()
	{
		TutorialEventManager.Instance.onTutorialEndedEvent -= HandleTutorialEndedEvent;
		isListeningForTutorialEndedEvent = false;

		// Reactivation takes two steps: after the tutorial ends, the character still waits for
		// play mode.
		GameEventManager.onSwitchedGameStateEvent += HandleSwitchedGameStateEvent;
		isListeningForswitchedGameStateEvent = true;
	}

	public void HandleSwitchedGameStateEvent(GameState oldState, GameState newState)
	{
		if (newState == GameState.PlayMode)
		{
			GameEventManager.onSwitchedGameStateEvent -= HandleSwitchedGameStateEvent;
			isListeningForswitchedGameStateEvent = false;

			gameObject.SetActive(true);
		}
	}

	void Update()
	{
		// The click raises the shared animation event rather than calling PlayAnimation directly.
		if (Input.GetMouseButtonDown(0) && HitOnlyChildrenOfTransform(_rTransform))
		{
			GameEventManager.ThrowOnPlayCharacter2DAnimationEvent(AnimationType.Wave);
		}
	}

	bool HitOnlyChildrenOfTransform(Transform target)
	{
		bool result = false;

		UnityEngine.EventSystems.EventSystem eventSystem = UnityEngine.EventSystems.EventSystem.current;
		UnityEngine.EventSystems.PointerEventData pData = new UnityEngine.EventSystems.PointerEventData(eventSystem);

		pData.position = Input.mousePosition;

		System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> raycastResults =
		new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();

		eventSystem.RaycastAll(pData, raycastResults);

		// A hit under the target sets the result to true, but a hit on an object holding a
		// GraphicRaycaster ends the scan with false even if an earlier hit was under the target;
		// with no hits the result stays false.
		for (int i = 0; i < raycastResults.Count; i++)
		{
			GameObject hitObject = raycastResults[i].gameObject;

			if (hitObject.transform.IsChildOf(target))
			{
				result = true;
			}

			else if (hitObject.GetComponent<UnityEngine.UI.GraphicRaycaster>() != null)
			{
				result = false;
				break;
			}
		}

		return result;
	}

	private void OnPlayCharacter2DAnimation(Character2D.AnimationType animationType)
	{
		if (gameObject.activeInHierarchy)
		{
			PlayAnimation(animationType);
		}
	}

	public void PlayAnimation(Character2D.AnimationType aType)
	{
		// Fires the animator trigger named after the enum value, for example "Wave".
		character2DAnimator.SetTrigger(aType.ToString());
	}

	public void HandleShowSpeechBubbleEvent(string content, float time)
	{
		if (gameObject.activeInHierarchy && !isShowingSpeechbubble)
		{
			Debug.Log("Show speech bubble: " + content);
			ShowSpeechBubble(content);
			// Invoke looks the method up by name and calls HideBubble after time seconds, so
			// renaming HideBubble stops the bubble from hiding.
			Invoke("HideBubble", time);
		}
	}

	public void ShowSpeechBubble(string content)
	{
		if (!string.IsNullOrEmpty(content))
		{
			// Only the first child is removed, so new content replaces the previous content.
			if (speechBubbleContentGroup.childCount > 0)
			{
				Destroy(speechBubbleContentGroup.GetChild(0).gameObject);
			}

			// Loads a prefab at "GUI/" plus the content string; empty content skips this and only
			// plays the bubble animation.
			GameObject contetGameObject = (GameObject)GameObject.Instantiate(Resources.Load("GUI/" + content));
			contetGameObject.transform.SetParent(speechBubbleContentGroup, false);
		}

		PlayAnimation(AnimationType.SpeachBubble);

		isShowingSpeechbubble = true;
	}

	public void HideBubble()
	{
		if (isShowingSpeechbubble)
		{
			HideSpeechBubble(false);
		}
	}

	public void HideSpeechBubble(bool destroyContent)
	{
		if (destroyContent && speechBubbleContentGroup.childCount > 0)
		{
			Destroy(speechBubbleContentGroup.GetChild(0).gameObject);
		}

		// Skips the parameter when the animator is not initialized, such as while the object is
		// inactive, but the flag below is still cleared.
		if (character2DAnimator.isInitialized)
		{
			character2DAnimator.SetBool(AnimationType.SpeachBubble.ToString(), false);
		}

		isShowingSpeechbubble = false;
	}

	void OnDestroy()
	{
		GameEventManager.onPlayCharacter2DAnimation -= OnPlayCharacter2DAnimation;
		GameEventManager.onCharacter2DShowSpeechBubbleEvent -= HandleShowSpeechBubbleEvent;

		// These two handlers are removed only if they are still attached, as recorded by the
		// flags.
		if (isListeningForTutorialEndedEvent)
		{
			TutorialEventManager.Instance.onTutorialEndedEvent -= HandleTutorialEndedEvent;
		}

		if (isListeningForswitchedGameStateEvent)
		{
			GameEventManager.onSwitchedGameStateEvent -= HandleSwitchedGameStateEvent;
		}
	}
}
