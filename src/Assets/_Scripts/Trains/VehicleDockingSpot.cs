using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This component says that this is the cargo loading spot for the vehicle of a station part.
/// The mesh child load spot must also have some sort of BoxCollider attached to it.
/// </summary>
public class VehicleDockingSpot : PartComponent {
	/// <summary>
	/// The vehicle that is currently docked at this spot, or null if there is no vehicle docked.
	/// </summary>
	private MotorizedVehicle dockedVehicle;

	private List<CharacterContainer> vehicleCharacterContainers;
	private List<CargoContainer> vehicleCargoContainers;

	/// <summary>
	/// A percentage value that says at which position along the station the train stops. (Between 0 and 1)
	/// 0.5 means that the destination is at the exact middle of the station.
	/// </summary>
	[Range(0, 1)]
	public float dockingOffset = 0.5f;

	public MotorizedVehicle DockedVehicle {
		get { return dockedVehicle; }
	}

	public override void Init(Part initializer) {
		base.Init(initializer);
		// Registers this component with its part.
		part.MakeVehicleDockingSpot(this);
	}

	public void Start() {
		// Register at GameEventManager for trains that start their journey.
		GameEventManager.onTrainStarting += HandleOnTrainStarting;
	}

	/// <summary>
	/// Handles the starting event of any train.
	/// If the train is the one that is docked to this dockingspot, unregister the train from this docking spot.
	/// </summary>
	private void HandleOnTrainStarting(Vehicle train) {
		// Undocks before raising the leave events, so the spot is already free for their
		// listeners.
		if (part.IsVehicleDockingSpot && dockedVehicle != null && dockedVehicle == train) {
			UndockVehicle();
			GameEventManager.ThrowTrainLeavesVehicleDockingSpotEvent(part.VehicleDockingSpot, train);
			TutorialEventManager.ThrowTrainLeavesVehicleDockingSpotEvent(part.VehicleDockingSpot, train);
			
			// The camera only switches outside tutorials and when this part's view is the active
			// one.
			if (!Tutorial.TutorialInProgress && 
			    part.HasCameraView && 
			    CameraManager.PlayCameraMover.CurrentView == part.CameraView)
			{
				part.CameraView.StartEventView("LeaveStationLeft");
			}
		}
	}
	
	/// <summary>
	/// Independent from the Path that is docked to this vehicle docking spot, flips the docking point in case the train 
	/// would drive in the opposite direction from the vehicle docking spot. As a result, vehicles will dock on the
	/// correct side and character containers can pick up the attached people properly.
	/// </summary>
	public float GetDirectionalDockingOffset(Ixrinix.Path dockingPath, PathingAI pathingAI) {
		// Mirrors the offset when orientation * heading * dir is negative; for example, 0.3
		// becomes 0.7.
		float directionalDockingOffset = dockingPath.ReversedInt * pathingAI.CurrentHeading * pathingAI.CurrentDir < 0 ? 1-dockingOffset : dockingOffset;
		return directionalDockingOffset;
	}

	/// <summary>
	/// Whether there is no vehicle docked to this docking spot.
	/// </summary>
	/// <returns><c>true</c> if there is no vehicle docked to this docking spot; otherwise, <c>false</c>.</returns>
	public bool IsFree() {
		return dockedVehicle == null;
	}

	/// <summary>
	/// Tries docking the given vehicle to this docking spot.
	/// </summary>
	/// <param name="vehicle">Vehicle.</param>
	public bool TryDockVehicle(MotorizedVehicle vehicle) {
		Debug.Log("trying to dock vehicle...");
		// Holds one vehicle at a time. A second attempt returns false and changes nothing. The
		// container lists are captured here and cleared on undock.
		if (dockedVehicle == null) {
			Debug.Log("Docked vehicle!");
			// Dock vehicle!
			this.dockedVehicle = vehicle;
            vehicleCharacterContainers = dockedVehicle.GetCharacterContainers();
            vehicleCargoContainers = dockedVehicle.GetCargoContainers();
			GameEventManager.ThrowTrainStopsAtVehileDockingSpotEvent(this, dockedVehicle);
			TutorialEventManager.ThrowTrainStoppedAtDockingSpotEvent(part);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Undocks the vehicle from the docking station, if there was any.
	/// </summary>
	public void UndockVehicle() {
		// No-op when nothing is docked.
		if (dockedVehicle != null) {
			Debug.Log("Undock vehicle");
            vehicleCargoContainers.Clear();
            vehicleCharacterContainers.Clear();
			dockedVehicle = null;
		}
	}

	/// <summary>
	/// Enables/Disables the character pickup on docked vehicle.
	/// </summary>
	/// <param name="enable">If set to <c>true</c>, enable.</param>
	private void EnableCharacterPickupOnDockedVehicle(bool enable) {
		if (dockedVehicle != null) {
            for(int i=0; i<vehicleCharacterContainers.Count; i++) {
                vehicleCharacterContainers[i].EnableCharacterPickup(enable);
            }
		}
	}
	
	private void OnDestroy() {
		GameEventManager.onTrainStarting -= HandleOnTrainStarting;
	}
}
