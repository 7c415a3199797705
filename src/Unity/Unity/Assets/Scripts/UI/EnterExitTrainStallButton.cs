/*
 * Makes its button toggle the train stall. If a tutorial is running at start, the button hides
 * itself and waits in two steps: first for the tutorial to end, then for the next switch into
 * build mode, after which it shows again. The two flags record which subscription is live, so
 * OnDestroy removes only that one.
 */
using UnityEngine;

public class EnterExitTrainStallButton : MonoBehaviour 
{
	private UnityEngine.UI.Button button;

	private bool isListeningForTutorialEndedEvent;
	private bool isListeningForSwitchedGameStateEvent;

	void Start() 
	{
		button = gameObject.GetComponent<UnityEngine.UI.Button>();
		button.onClick.AddListener(OnClickedButton);

		if (Tutorial.TutorialInProgress) {
			gameObject.SetActive(false);

			TutorialEventManager.Instance.onTutorialEndedEvent += HandleTutorialEndedEvent;
			isListeningForTutorialEndedEvent = true;
		}
	}

	public void OnClickedButton()
	{
		GameController.ToggleTrainStall();
	}

	/// <summary>
	/// Moves from waiting for the tutorial's end to waiting for build mode; the button stays hidden
	/// until then.
	/// </summary>
	public void HandleTutorialEndedEvent()
	{
		TutorialEventManager.Instance.onTutorialEndedEvent -= HandleTutorialEndedEvent;
		isListeningForTutorialEndedEvent = false;

		GameEventManager.onSwitchedGameStateEvent += HandleSwitchedGameStateEvent;
		isListeningForSwitchedGameStateEvent = true;
	}

	public void HandleSwitchedGameStateEvent(GameState oldState, GameState newState)
	{
		if (newState == GameState.BuildMode) {
			GameEventManager.onSwitchedGameStateEvent -= HandleSwitchedGameStateEvent;
			isListeningForSwitchedGameStateEvent = false;

			gameObject.SetActive(true);
		}
	}

	void OnDestroy()
	{
		if (isListeningForTutorialEndedEvent && TutorialEventManager.Instance != null) {
			TutorialEventManager.Instance.onTutorialEndedEvent -= HandleTutorialEndedEvent;
		}
		if (isListeningForSwitchedGameStateEvent) {
			GameEventManager.onSwitchedGameStateEvent -= HandleSwitchedGameStateEvent;
		}
	}
}
