/*
 * Holds the main in-game canvas with its mode toggle, home button and joy meter button, and
 * exposes the canvas, its transform and the toggle statically once Start has run. The toggle
 * starts out matching build mode, is locked during the tutorial, and each change calls the game
 * mode toggle. The three buttons are hidden on entering the train garage and shown again on
 * leaving it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralGUI : MonoBehaviour 
{
	private static Canvas _canvas = null;
	public static Canvas Canvas { get { return _canvas; } }
	
	private static Transform _transform = null;
	public static Transform Transform { get { return _transform; } }
	
	public Toggle gameModeToggle;
	public GameObject homeButton;
	public GameObject joyMeterButton;
	
	private GameObject _gameObject;
	
	/// <summary>
	/// Null while no instance is alive, that is before Start or after OnDestroy.
	/// </summary>
	public static Toggle GameModeToggle {
		get {
			if (instance == null) {
				return null;
			} else {
				return instance.gameModeToggle;
			}
		}
	}
	
	private static GeneralGUI instance;

	void Start()
	{
		instance = this;
		_gameObject = gameObject;
		_transform = transform;
		_canvas = _gameObject.GetComponent<Canvas>();
		
		gameModeToggle.isOn = GameController.InBuildMode;
		gameModeToggle.onValueChanged.AddListener(OnToggledGameMode);

		if (Tutorial.TutorialInProgress) {
			this.gameModeToggle.interactable = false;
		}

		GameEventManager.onSwitchedGameStateEvent += HandleOnSwitchedGameStateEvent;
	}

	public void HandleOnSwitchedGameStateEvent(GameState oldGameState, GameState newGameState)
	{
		// Leaving the garage is checked first, so it takes precedence over entering.
		if (oldGameState == GameState.TrainGarageMode) {
			Show(false);
		} else if (newGameState == GameState.TrainGarageMode) {
			Hide();
		}
	}

	public void Hide()
	{
		joyMeterButton.SetActive(false);
		gameModeToggle.gameObject.SetActive(false);
		homeButton.SetActive(false);
	}

	public void Show(bool joyMeterVisible)
	{
		joyMeterButton.SetActive(true);
		gameModeToggle.gameObject.SetActive(true);
		homeButton.SetActive(true);
	}
	
	public void OnToggledGameMode(bool toggleValue)
	{
		GameController.ToggleGameMode();
	}
	
	void OnDestroy()
	{
		instance = null;

		GameEventManager.onSwitchedGameStateEvent -= HandleOnSwitchedGameStateEvent;
	}
}
