/*
 * Acts as a static hub for game-wide notifications. Each notification pairs a delegate type with a
 * static event that any script can subscribe to, plus a static Throw method that raises it.
 * Publishers call the Throw method instead of invoking the event. Every Throw method except
 * ThrowDestroyedPartEvent passes its arguments through unchanged. Because the events are static,
 * subscriptions outlive the objects that made them, so subscribers remove their handlers in
 * OnDestroy, as GiftManager and TrainSetButton do. Handlers run synchronously, in subscription
 * order, before the Throw method returns.
 */
using UnityEngine;

public class GameEventManager {
	
	public delegate void OnSwitchedGameState(GameState oldGameState, GameState newGameState);
	/// <summary>
	/// Raised after GameController has already stored the new state, so handlers that query
	/// GameController see the new mode.
	/// </summary>
	public static event OnSwitchedGameState onSwitchedGameStateEvent;
	public delegate void OnWillSwitchGameState(GameState oldGameState, GameState newGameState);
	/// <summary>
	/// Raised while GameController still holds the old state, so handlers can still read the
	/// outgoing mode before the switch.
	/// </summary>
	public static event OnWillSwitchGameState onWillSwitchGameStateEvent;
	public delegate void OnSwitchedMainCamera(Camera newMainCamera);
	public static event OnSwitchedMainCamera onSwitchedMainCameraEvent;
	public delegate void OnSwitchedPlayCameraState(CameraState oldState, CameraState newState);
	public static event OnSwitchedPlayCameraState onSwitchedPlayCameraStateEvent;
	public delegate void OnSetNewCameraView(CameraView newCameraView, CameraView oldCameraView);
	/// <summary>
	/// The argument order here is new view first, then old view, which is the reverse of the other
	/// switch events.
	/// </summary>
	public static event OnSetNewCameraView onSetNewCameraView;
	public delegate void OnMissionComplete(Mission misson);
	public static event OnMissionComplete onMissionComplete; 
	public delegate void OnTrainLeavesVehicleDockingSpot(VehicleDockingSpot spot, Vehicle train);
	public static event OnTrainLeavesVehicleDockingSpot onTrainLeavesVehicleDockingSpot; 
	public delegate void OnTrainStopsAtVehicleDockingSpot(VehicleDockingSpot spot, Vehicle train);
	public static event OnTrainStopsAtVehicleDockingSpot onTrainStopsAtVehicleDockingSpot;
	public delegate void OnTrainStarting(Vehicle train);
	public static event OnTrainStarting onTrainStarting;
	public delegate void OnTrainStopping(Vehicle train);
	public static event OnTrainStopping onTrainStopping;
	public delegate void OnDockingSpotReleaseVehicle(VehicleDockingSpot spot);
	public static event OnDockingSpotReleaseVehicle onVehicleDockingSpotReleaseVehicle;
	public delegate void OnPlayCharacter2DAnimation(Character2D.AnimationType animationType);
	public static event OnPlayCharacter2DAnimation onPlayCharacter2DAnimation;
	public delegate void OnZoomedPlayCamera(bool zoomedIn);
	public static event OnZoomedPlayCamera onZoomedPlayCamera;
	public delegate void OnExitCurrentLevel();
	public static event OnExitCurrentLevel onExitCurrentLevel;
	public delegate void OnReceiveJoy(JoyEffect.Type joyType, int nrStars);
	/// <summary>
	/// nrStars is forwarded as given, with no range check.
	/// </summary>
	public static event OnReceiveJoy onReceiveJoy;
	public delegate void OnWasRewardedJoy(JoyReward joyReward);
	public static event OnWasRewardedJoy onWasRewardedJoy;
	public delegate void OnSavedProfile(UserProfile profile);
	public static event OnSavedProfile onSavedProfile;
	public delegate void OnSelectedPartDuringPlay(Part selectedPart);
	public static event OnSelectedPartDuringPlay onSelectedPartDuringPlay;
	public delegate void OnDeselectedPartDuringPlay(Part selectedPart);
	public static event OnDeselectedPartDuringPlay onDeselectedPartDuringPlay;
	public delegate void OnAddedCargoToSlot(Part cargo, CargoContainer container, int slotIndex);
	public static event OnAddedCargoToSlot onAddedCargoToSlot;
	public delegate void OnAddedCharacterToMovingVehicle(Character character, Vehicle vehicle);
	public static event OnAddedCharacterToMovingVehicle onAddedCharacterToMovingVehicleEvent;
	public delegate void OnMovedCharacterDuringPlay(Part character);
	public static event OnMovedCharacterDuringPlay onMovedCharacterDuringPlay;
	public delegate void OnFedAnimal(Part animal);
	public static event OnFedAnimal onFedAnimal;
	public delegate void OnDestroyedPart(string partName);
	/// <summary>
	/// Handlers receive the name after ThrowDestroyedPartEvent has removed any "Flipped" text, so a
	/// flipped part and an unflipped part report the same name.
	/// </summary>
	public static event OnDestroyedPart onDestroyedPart;
	public delegate void OnDeletedUserProfile(UserProfile deletedProfile);
	public static event OnDeletedUserProfile onDeletedUserProfileEvent;
	public delegate void OnPickedUpConsumableItem(ConsumableItemType type);
	public static event OnPickedUpConsumableItem onPickedUpConsumableItemEvent;
	public delegate void OnCharacter2DShowSpeechBubble(string content, float time);
	public static event OnCharacter2DShowSpeechBubble onCharacter2DShowSpeechBubbleEvent;

	public delegate void OnGiftCeremonyFromUpdateCompleted();
	/// <summary>
	/// Raised when the update gift ceremony finishes; GiftManager listens for it to hide its
	/// ceremony object.
	/// </summary>
	public static event OnGiftCeremonyFromUpdateCompleted onGiftCeremonyFromUpdateCompleted;

	/// <summary>
	/// GameController.ToggleGameMode and ToggleTrainStall call this after the state field has
	/// changed and the incoming mode's lock has been force-unlocked.
	/// </summary>
	public static void ThrowSwitchedGameStateEvent(GameState oldGameState, GameState newGameState) {
		// The null check skips raising when nobody has subscribed, because invoking a null event
		// delegate throws a NullReferenceException. Every Throw method below repeats this guard.
		if(onSwitchedGameStateEvent != null) {
			onSwitchedGameStateEvent(oldGameState, newGameState);
		}
	}

	/// <summary>
	/// GameController calls this before it changes its state field, so it always comes before the
	/// matching switched event.
	/// </summary>
	public static void ThrowWillSwitchGameStateEvent(GameState oldGameState, GameState newGameState) {
		if(onWillSwitchGameStateEvent != null) {
			onWillSwitchGameStateEvent(oldGameState, newGameState);
		}
	}

	public static void ThrowSwitchedMainCameraEvent(Camera newMainCamera) {
		if(onSwitchedMainCameraEvent != null) {
			onSwitchedMainCameraEvent(newMainCamera);
		}
	}

	public static void ThrowSwitchedPlayCameraStateEvent(CameraState oldState, CameraState newState) {
		if(onSwitchedPlayCameraStateEvent != null) {
			onSwitchedPlayCameraStateEvent(oldState, newState);
		}
	}

	public static void ThrowSetNewCameraViewEvent(CameraView newCameraView, CameraView oldCameraView) {
		if(onSetNewCameraView != null) {
			onSetNewCameraView(newCameraView, oldCameraView);
		}
	}

	public static void ThrowMissionCompleteEvent(Mission mission) {
		if(onMissionComplete != null) {
			onMissionComplete(mission);
		}
	}

	public static void ThrowTrainLeavesVehicleDockingSpotEvent(VehicleDockingSpot spot, Vehicle train) {
		if(onTrainLeavesVehicleDockingSpot != null) {
			onTrainLeavesVehicleDockingSpot(spot, train);
		}
	}

	public static void ThrowTrainStopsAtVehileDockingSpotEvent(VehicleDockingSpot spot, Vehicle train) {
		// The log line comes before the null check, so it is written on every call, even when no
		// handler is subscribed.
		Debug.Log("THROWING TrainStopsAtVehileDockingSpot Event (Game event)");
		if(onTrainStopsAtVehicleDockingSpot != null) {
			onTrainStopsAtVehicleDockingSpot(spot, train);
		}
	}

	public static void ThrowTrainStartingEvent(Vehicle train) {
		if(onTrainStarting != null) {
			onTrainStarting(train);
		}
	}

	public static void ThrowTrainStoppingEvent(Vehicle train) {
		if(onTrainStopping != null) {
			onTrainStopping(train);
		}
	}

	public static void ThrowVehicleDockingSpotReleaseVehicleEvent(VehicleDockingSpot spot) {
		if(onVehicleDockingSpotReleaseVehicle != null) {
			onVehicleDockingSpotReleaseVehicle(spot);
		}
	}

	public static void ThrowOnPlayCharacter2DAnimationEvent(Character2D.AnimationType animationType) {
		if(onPlayCharacter2DAnimation != null) {
			onPlayCharacter2DAnimation(animationType);
		}
	}
	
	public static void ThrowZoomedPlayCameraEvent(bool zoomedIn) {
		if(onZoomedPlayCamera != null) {
			onZoomedPlayCamera(zoomedIn);
		}
	}

	public static void ThrowExitCurrentLevelEvent() {
		if(onExitCurrentLevel != null) {
			onExitCurrentLevel();
		}
	}

	public static void ThrowRecieveJoyEvent(JoyEffect.Type joyType, int nrStars) {
		if(onReceiveJoy != null) {
			onReceiveJoy(joyType, nrStars);
		}
	}

	public static void ThrowWasRewardedJoyEvent(JoyReward joyReward) {
		if(onWasRewardedJoy != null) {
			onWasRewardedJoy(joyReward);
		}
	}

	public static void ThrowSavedProfileEvent(UserProfile profile) {
		if(onSavedProfile != null) {
			onSavedProfile(profile);
		}
	}

	public static void ThrowSelectedPartDuringPlayEvent(Part selectedPart) {
		if(onSelectedPartDuringPlay != null) {
			onSelectedPartDuringPlay(selectedPart);
		}
	}

	public static void ThrowDeselectedPartDuringPlayEvent(Part selectedPart) {
		if(onDeselectedPartDuringPlay != null) {
			onDeselectedPartDuringPlay(selectedPart);
		}
	}

	public static void ThrowAddedCargoToSlotEvent(Part cargo, CargoContainer container, int slotIndex) {
		if(onAddedCargoToSlot != null) {
			onAddedCargoToSlot(cargo, container, slotIndex);
		}
	}

	public static void ThrowAddedCharacterToMovingVehicleEvent(Character character, Vehicle vehicle) {
		if(onAddedCharacterToMovingVehicleEvent != null) {
			onAddedCharacterToMovingVehicleEvent(character, vehicle);
		}
	}

	public static void ThrowMovedCharacterDuringPlayEvent(Part character) {
		if(onMovedCharacterDuringPlay != null) {
			onMovedCharacterDuringPlay(character);
		}
	}

	public static void ThrowFedAnimalEvent(Part animal) {
		if(onFedAnimal != null) {
			onFedAnimal(animal);
		}
	}

	public static void ThrowDestroyedPartEvent(string partName) {
		// Replace removes every occurrence, not just a suffix. For example, "TrackFlipped" becomes
		// "Track", and "FlippedFlippedX" becomes "X".
		if(partName.Contains("Flipped")) {
			partName = partName.Replace("Flipped", string.Empty);
		}
		if(onDestroyedPart != null) {
			onDestroyedPart(partName);
		}
	}

	public static void ThrowDeletedUserProfileEvent(UserProfile deletedProfile) {
		if(onDeletedUserProfileEvent != null) {
			onDeletedUserProfileEvent(deletedProfile);
		}
	}

	public static void ThrowOnPickedUpConsumableItemEvent(ConsumableItemType type) {
		if(onPickedUpConsumableItemEvent != null) {
			onPickedUpConsumableItemEvent(type);
		}
	}

	public static void ThrowCharacter2DShowSpeechBubbleEvent(string content, float time) {
		if(onCharacter2DShowSpeechBubbleEvent != null) {
			onCharacter2DShowSpeechBubbleEvent(content, time);
		}
	}

	public static void ThrowGiftCeremonyFromUpdateCompleted() {
		if(onGiftCeremonyFromUpdateCompleted != null) {
			onGiftCeremonyFromUpdateCompleted();
		}
	}
}
