/*
 * Holds one shared instance with an event for each tutorial moment. Game code calls the static
 * Throw methods, which raise the matching event on that instance when anyone has subscribed, so
 * callers need no reference to the instance. Tutorial subscribes to the diploma and docking-spot
 * events in its static constructor, and its OnReceivedDiploma raises onTutorialEndedEvent.
 * Handlers run synchronously, in subscription order, inside the Throw call.
 */
using System;

/// <summary>
/// The tutorial's event hub, like GameEventManager: each static Throw* raises its event on Instance,
/// whose events the tutorial and its HUD hints listen to.
/// </summary>
public class TutorialEventManager
{
	/// <summary>
	/// Created on the first read of Instance and never replaced or cleared here, so subscriptions
	/// made on it last for the rest of the run.
	/// </summary>
	private static TutorialEventManager instance;

	public static TutorialEventManager Instance {
		get {
			if(instance == null) {
				instance = new TutorialEventManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Both game-state events pass the old state first and the new state second.
	/// </summary>
	public event Action<GameState, GameState> onWillSwitchGameStateEvent;
	public event Action<GameState, GameState> onSwitchedGameStateEvent;
	public event Action<bool> onPlacedTrackEvent;
	public event Action onTrainDetectedDockingSpotEvent;
	/// <summary>
	/// Tutorial.ShowGoHand subscribes here, so the part a train stops at can bring up the hand on
	/// the station's Go button.
	/// </summary>
	public event Action<Part> onTrainStoppedAtDockingSpotEvent;
	public event Action<VehicleDockingSpot, Vehicle> onTrainLeavesVehicleDockingSpotEvent;
	public event Action<Vehicle> onTrainStartingEvent;
	public event Action<Vehicle> onTrainStoppingEvent;
	public event Action onDetectedObstacleEvent;
	public event Action onStartedTrainEvent;
	public event Action onCranePickedUpCargoEvent;
	public event Action<Part, CargoContainer, int> onAddedCargoToSlotEvent;
	public event Action onPickedUpCharacterEvent;
	public event Action<Part> onPutDownCharacterEvent;
	public event Action onGiftAppearEvent;
	public event Action onGiftOpenEvent;
	public event Action onReceivedDiplomaEvent;
	public event Action onTutorialEndedEvent;

	/// <summary>
	/// The null check is needed because invoking an event with no subscribers throws a
	/// NullReferenceException, and every Throw method repeats it.
	/// </summary>
	public static void ThrowWillSwitchGameStateEvent(GameState oldGameState, GameState newGameState) {
		if(Instance.onWillSwitchGameStateEvent != null) {
			Instance.onWillSwitchGameStateEvent(oldGameState, newGameState);
		}
	}

	public static void ThrowSwitchedGameStateEvent(GameState oldGameState, GameState newGameState) {
		if(Instance.onSwitchedGameStateEvent != null) {
			Instance.onSwitchedGameStateEvent(oldGameState, newGameState);
		}
	}

	public static void ThrowPlacedTrackEvent(bool isCorrectlyPlaced) {
		if(Instance.onPlacedTrackEvent != null) {
			Instance.onPlacedTrackEvent(isCorrectlyPlaced);
		}
	}

	public static void ThrowTrainDetectedDockingSpotEvent() {
		if(Instance.onTrainDetectedDockingSpotEvent != null) {
			Instance.onTrainDetectedDockingSpotEvent();
		}
	}

	public static void ThrowTrainStoppedAtDockingSpotEvent(Part dockingPart) {
		if(Instance.onTrainStoppedAtDockingSpotEvent != null) {
			Instance.onTrainStoppedAtDockingSpotEvent(dockingPart);
		}
	}

	public static void ThrowTrainLeavesVehicleDockingSpotEvent(VehicleDockingSpot spot, Vehicle train) {
		if(Instance.onTrainLeavesVehicleDockingSpotEvent != null) {
			Instance.onTrainLeavesVehicleDockingSpotEvent(spot, train);
		}
	}

	public static void ThrowTrainStartingEvent(Vehicle train) {
		if(Instance.onTrainStartingEvent != null) {
			Instance.onTrainStartingEvent(train);
		}
	}

	public static void ThrowTrainStoppingEvent(Vehicle train) {
		if(Instance.onTrainStoppingEvent != null) {
			Instance.onTrainStoppingEvent(train);
		}
	}

	public static void ThrowDetectedObstacleEvent() {
		if(Instance.onDetectedObstacleEvent != null) {
			Instance.onDetectedObstacleEvent();
		}
	}

	public static void ThrowStartedTrainEvent() {
		if(Instance.onStartedTrainEvent != null) {
			Instance.onStartedTrainEvent();
		}
	}

	public static void ThrowCranePickedUpCargoEvent() {
		if(Instance.onCranePickedUpCargoEvent != null) {
			Instance.onCranePickedUpCargoEvent();
		}
	}

	/// <summary>
	/// Passes the cargo part, the container it went into and the index of the slot it took, in that
	/// order, to every handler.
	/// </summary>
	public static void ThrowAddedCargoToSlotEvent(Part cargo, CargoContainer container, int slotIndex) {
		if(Instance.onAddedCargoToSlotEvent != null) {
			Instance.onAddedCargoToSlotEvent(cargo, container, slotIndex);
		}
	}

	public static void ThrowPickedUpCharacterEvent() {
		if(Instance.onPickedUpCharacterEvent != null) {
			Instance.onPickedUpCharacterEvent();
		}
	}

	public static void ThrowPutDownCharacterEvent(Part container) {
		if(Instance.onPutDownCharacterEvent != null) {
			Instance.onPutDownCharacterEvent(container);
		}
	}

	public static void ThrowGiftAppearEvent() {
		if(Instance.onGiftAppearEvent != null) {
			Instance.onGiftAppearEvent();
		}
	}

	public static void ThrowGiftOpenEvent() {
		if(Instance.onGiftOpenEvent != null) {
			Instance.onGiftOpenEvent();
		}
	}

	public static void ThrowReceivedDiplomaEvent() {
		if(Instance.onReceivedDiplomaEvent != null) {
			Instance.onReceivedDiplomaEvent();
		}
	}

	/// <summary>
	/// Tutorial.OnReceivedDiploma raises this only after profile.OnCompletedTutorial and the
	/// profile save have run.
	/// </summary>
	public static void ThrowTutorialEndedEvent() {
		if(Instance.onTutorialEndedEvent != null) {
			Instance.onTutorialEndedEvent();
		}
	}
}
