/*
 * Drag-and-drop handling for vehicle parts, movable in build and train-garage modes but not in
 * play mode. Picking up a vehicle of a set in build mode reparents it under the vehicles group,
 * resets scale and rotation, puts it under the pointer and informs its pathing AI. Dropping
 * raycasts downward to find a part with snap points and attaches the pathing AI to the path of the
 * nearest one; a failed drop falls back to the pickup state, and in train-garage mode a drop adds
 * the part to the garage set.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class VehicleMover : PartMover {
	public override void Init(Part initializer) {
		base.Init(initializer);
		movableInBuildMode = true;
		movableInPlayMode = false;
		movableInTrainGarageMode = true;
	}
	public override void OnPickUp(PointerEventData eventData) {
		if(GameController.InBuildMode && TrainSetManager.IsPartOfSet(part)) {
			part.Transform.parent = GameController.VehiclesGroup;
			part.Transform.localScale = Vector3.one;
			// The fixed base rotation is turned a further 180 degrees below when the pathing AI is
			// flipped.
			part.Transform.localRotation = Quaternion.Euler(0,90,0);
			part.Transform.position = Camera.main.ScreenToWorldPoint(eventData.position);
			MotorizedVehicle mvehicle = part.Vehicle as MotorizedVehicle;
            mvehicle.ApplyFollowerInformation(TrainSetManager.GetSetContaining(part));
            mvehicle.PathingAI.OnPickUp();
			if(mvehicle.PathingAI.IsFlipped) {
				part.Transform.Rotate(Vector3.up, 180);
			}
            if (TrainSetButton.IsPartOfSet(part))
            {
                TrainSetButton.Reset();
                pickupState.returnToTrainGarage = true;
            }
		}
	}
	public override void OnDrop(PointerEventData eventData) {
		if(GameController.InBuildMode) {
			bool success = false;
			if(TrainSetButton.PointerIsOverButton(eventData)) {
				success = TrainSetButton.TryReturnTrainSet(TrainSetManager.GetSetContaining(part), true);
			}
			else {
				RaycastHit hit;
				// The ray starts one unit above the vehicle and points down; a miss leaves
				// hit.collider null, which the next check handles.
				Physics.Raycast(new Ray(mTransform.position + Vector3.up, Vector3.down), out hit, 5000);
				if(hit.collider != null) {
					Part partComponent = ReferenceManager.GetPart(hit.collider);
					if(partComponent != null && partComponent.HasSnapPoints) {
						SnapPoint closestSnapPoint = GetClosestSnapPoint(mTransform.position, partComponent.snapPoints);
						// Replaces the nearest snap point with the start of its path, so the
						// vehicle attaches to that path no matter which end was closest.
						closestSnapPoint = GetForwardSnapPoint(closestSnapPoint);
						if(closestSnapPoint == null) {
							Debug.LogError("Null SnapPoint on object that says it has SnapPoints.", partComponent.gameObject);
						}
						else {
							if(part.Vehicle != null) {
								success = true;
								AI ai = part.Vehicle.AI;
								if(ai is PathingAI) {
									// A vehicle whose AI is not a PathingAI counts as placed
									// without attaching.
									success = (ai as PathingAI).AttachToPath(closestSnapPoint.CurrentPath, PathingAI.START_AT_PERCENT, (ai as PathingAI).IsFlipped);
								}
							}

							if(UserProfileManager.ActiveProfile != null && success) {
								UserProfileManager.ActiveProfile.canPlaceTrains = true;
							}
						}
					}
				}
			}

			if(!success) {
				TryReturnToPickupState();
			}
		}
		else if(GameController.InTrainGarageMode) {
			TrainGarage.AddPartToSet(part);
		}
	}

	public void ReturnToTrainGarage()
	{
		TrainSetButton.TryReturnTrainSet(TrainSetManager.GetSetContaining(part), false);
	}
	public SnapPoint GetForwardSnapPoint(SnapPoint snapPoint) {
		if(snapPoint.CurrentPath != null) {
			return snapPoint.CurrentPath.from;
		}
		return null;
	}

	public SnapPoint GetClosestSnapPoint(Vector3 position, SnapPoint[] snapPoints) {
		SnapPoint result = null;
		float thisDistance;
		// Starts at the largest float so the first point always wins; an empty array returns null,
		// and on equal distances the earlier point is kept.
		float smallestDistance = float.MaxValue;
		for(int i = 0; i < snapPoints.Length; i++) {
			thisDistance = Vector3.Distance(position, snapPoints[i].Position);
			if(thisDistance < smallestDistance) {
				smallestDistance = thisDistance;
				result = snapPoints[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Only vehicles driven by a PathingAI can rotate, by flipping their travel direction.
	/// </summary>
	public override bool TryRotate() {
		bool result = false;
		if(part.Vehicle != null) {
			AI ai = part.Vehicle.AI;
			if(ai is PathingAI) {
				(ai as PathingAI).Flip();
				result = true;
			}
		}
		return result;
	}
	
	protected override void SetEventTarget() {
		if(!GameController.InTrainGarageMode && TrainSetManager.IsPartOfSet(part)) {
			eventTarget = TrainSetManager.GetFirstInSetContaining(part);
			// When the set's first vehicle is stopped in play mode and this part carries
			// consumable cargo, that cargo part receives the events instead of the whole set.
			if(Mathf.Approximately((eventTarget.AI as PathingAI).CurrentSpeed, 0) && 
			    GameController.InPlayMode && 
			    part.IsCargoContainer)
			{
				Part consumable;
				if(part.CargoContainer.HasConsumableCargo(out consumable))
				{
					eventTarget = consumable;
				}
			}
		}
		else {
			eventTarget = part;
		}
	}
}
