/*
 * Holds the current game mode (build, play or train garage) in a scene singleton. Static members
 * expose the mode, the shared scene groups, the per-mode interaction locks and the parts menus.
 * Awake picks the starting mode and creates the groups and locks, and Start then loads the
 * selected level. Each toggle raises the will-switch event, changes the state, force-unlocks the
 * incoming mode's lock and raises the switched event. The static accessors read the instance set
 * in Awake, so they only work while a GameController exists; OnDestroy clears it.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameController : MonoBehaviour {
	
	/// <summary>
	/// Only BuildMode, PlayMode and TrainGarageMode are handled here. Any other value makes
	/// InteractionLock return null, and both toggles then do nothing.
	/// </summary>
	private GameState gameState;

	private Transform partsGroup;
	private Transform vehiclesGroup;

	private Lock buildModeInteractionLock;
	private Lock trainGarageInteractionLock;
	private Lock playModeInteractionLock;

	/// <summary>
	/// These menus are static, unlike the rest of the state, so they keep their references after
	/// OnDestroy until the setters assign new ones.
	/// </summary>
	private static BuildGUI trainStallPartsMenu;
	private static BuildGUI buildModePartsMenu;

	[System.Serializable] public class ClickedTrainGarageHomeButtonEvent : UnityEvent {}
	[System.Serializable] public class ClickedBuildPlayHomeButtonEvent : UnityEvent {}
	public ClickedTrainGarageHomeButtonEvent _onTrainGarageHomeButtonClicked;
	public ClickedBuildPlayHomeButtonEvent _onPlayBuildHomeButtonClicked;

	private static GameController instance = null;
	/// <summary>
	/// The game starts in play mode only when a profile is active and its selected level is not
	/// new. A missing profile or a new level starts in build mode.
	/// </summary>
	void Awake() {
		instance = this;
		gameState = GameState.PlayMode;
		if(UserProfileManager.ActiveProfile != null) {
			if(UserProfileManager.ActiveProfile.IsNewLevel(UserProfileManager.ActiveProfile.selectedLevelIndex)) {
				gameState = GameState.BuildMode;
			}
		} else {
			gameState = GameState.BuildMode;
		}

		// Both groups sit at the origin with default rotation and scale, so a child's local
		// position equals its world position.
		partsGroup = new GameObject("PartsGroup").transform;
		partsGroup.position = Vector3.zero;

		vehiclesGroup = new GameObject("VehiclesGroup").transform;
		vehiclesGroup.position = Vector3.zero;

		// There is one lock per mode, and InteractionLock hands out the lock for the current mode.
		// Locking in one mode therefore leaves the other modes' locks untouched.
		buildModeInteractionLock = new Lock();
		trainGarageInteractionLock = new Lock();
		playModeInteractionLock = new Lock();
	}

	void Start() {
		SaveLoadManager.LoadSelectedLevel();
	}

	/// <summary>
	/// Going from build to play autosaves before any handler runs and drops the held part after
	/// unlocking; going from play to build does neither. Both directions notify GameEventManager
	/// and TutorialEventManager, with the will-switch pair before the state change and the switched
	/// pair after it. When the current mode is train garage, the method does nothing.
	/// </summary>
	public static void ToggleGameMode()
	{
		if (instance.gameState == GameState.BuildMode) {
			SaveLoadManager.AutoSave (true);
			GameEventManager.ThrowWillSwitchGameStateEvent (GameState.BuildMode, GameState.PlayMode);
			TutorialEventManager.ThrowWillSwitchGameStateEvent (GameState.BuildMode, GameState.PlayMode);
			instance.gameState = GameState.PlayMode;
			instance.playModeInteractionLock.ForceUnlock ();
			PartMover.DestroyCurrentSelectedPart ();
			GameEventManager.ThrowSwitchedGameStateEvent (GameState.BuildMode, GameState.PlayMode);
			TutorialEventManager.ThrowSwitchedGameStateEvent (GameState.BuildMode, GameState.PlayMode);

		} else if (instance.gameState == GameState.PlayMode) {
			GameEventManager.ThrowWillSwitchGameStateEvent (GameState.PlayMode, GameState.BuildMode);
			TutorialEventManager.ThrowWillSwitchGameStateEvent (GameState.PlayMode, GameState.BuildMode);
			instance.gameState = GameState.BuildMode;
			instance.buildModeInteractionLock.ForceUnlock ();
			GameEventManager.ThrowSwitchedGameStateEvent (GameState.PlayMode, GameState.BuildMode);
			TutorialEventManager.ThrowSwitchedGameStateEvent (GameState.PlayMode, GameState.BuildMode);
		}
	}

	/// <summary>
	/// Unlike ToggleGameMode, this only notifies GameEventManager, not the tutorial events, and
	/// saves nothing. In play mode it does nothing.
	/// </summary>
	public static void ToggleTrainStall() {
		if(instance.gameState == GameState.BuildMode) {
			GameEventManager.ThrowWillSwitchGameStateEvent(GameState.BuildMode, GameState.TrainGarageMode);
			instance.gameState = GameState.TrainGarageMode;
			instance.trainGarageInteractionLock.ForceUnlock();
			PartMover.DestroyCurrentSelectedPart();
			GameEventManager.ThrowSwitchedGameStateEvent(GameState.BuildMode, GameState.TrainGarageMode);
		} else if(instance.gameState == GameState.TrainGarageMode) {
			GameEventManager.ThrowWillSwitchGameStateEvent(GameState.TrainGarageMode, GameState.BuildMode);
			instance.gameState = GameState.BuildMode;
			instance.buildModeInteractionLock.ForceUnlock();
			GameEventManager.ThrowSwitchedGameStateEvent(GameState.TrainGarageMode, GameState.BuildMode);
		}
	}

	public static bool InBuildMode { 
		get{ 
			return instance.gameState == GameState.BuildMode;
		}
	}
	public static bool InPlayMode { 
		get{ 
			return instance.gameState == GameState.PlayMode;
		}
	}

	public static bool InTrainGarageMode { 
		get{ 
			return instance.gameState == GameState.TrainGarageMode;
		}
	}
	
	public static GameState CurrentGameState {
		get{ 
			return instance.gameState;
		}
	}

	public static Transform PartsGroup {
		get{ 
			return instance.partsGroup;
		}
	}

	public static Transform VehiclesGroup {
		get{ 
			return instance.vehiclesGroup;
		}
	}

	/// <summary>
	/// Returns null when the state is none of the three modes, so callers must handle a null lock.
	/// </summary>
	public static Lock InteractionLock {
		get{
			if(InBuildMode) {
				return instance.buildModeInteractionLock;
			} else if(InTrainGarageMode) {
				return instance.trainGarageInteractionLock;
			} else if(InPlayMode) {
				return instance.playModeInteractionLock;
			}
			return null;
		}
	}

	public static BuildGUI BuildModePartsMenu {
		get {
			return buildModePartsMenu;
		}
		set {
			buildModePartsMenu = value;
		}
	}

	public static BuildGUI TrainStallPartsMenu {
		get {
			return trainStallPartsMenu;
		}
		set {
			trainStallPartsMenu = value;
		}
	}

	void OnDestroy() {
		instance = null;
	}

	public void ClickedAHomeButton() {
		// Every state other than train garage, including play and build, raises the play/build
		// home button event.
		if(instance.gameState == GameState.TrainGarageMode) {
			_onTrainGarageHomeButtonClicked.Invoke();
		} else {
			_onPlayBuildHomeButtonClicked.Invoke();
		}
	}
}
