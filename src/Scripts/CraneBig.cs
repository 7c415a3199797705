/*
 * Drives the big crane, whose magnet hangs on a string and drops straight down. Its routine lowers
 * the magnet until it meets a surface or reaches its maximum depth, drops or grabs cargo there,
 * and then raises it again. Meanwhile DoCranePickup eases the magnet toward the target distance
 * each frame, stretches the string to match and spins the cranks according to the routine's state.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
public class CraneBig : Crane {

	public Transform magnetString;
	public Transform crank1;
    public Transform crank2;

	public float magnetStringMinScale = 1;
	public float magnetStringMaxScale = 4.9f;


    public override IEnumerator CraneRoutine() {

		// The first guess is full depth. The loop below may shorten it on each physics step once
		// the ray finds something.
		magnetTargetDistance = magnetMaxDistance;
		_currentCraneState = CraneState.Down;

		// The ray starts below any held cargo, so that the cargo's bottom, not the magnet, touches
		// down.
		float heldCargoHeight = _heldCargo == null ? 0 : _heldCargo.cargoCollider.bounds.size.y;

		RaycastHit hit;
		// DoCranePickup only approaches the target through a Lerp, so the loop stops at 95%. For
		// example, a target of 3 ends the loop once the distance reaches 2.85.
		while(_magnetCurrentDistance < magnetTargetDistance * 0.95f) {// keep coroutine running until current value is almost target

			// The magnet's local y is negative when it is lowered, so this is the depth still
			// available below its current position.
			float maxDistance = magnetMaxDistance + magnet.localPosition.y;

			if(Physics.Raycast(magnet.position + Vector3.down * heldCargoHeight, Vector3.down, out hit, maxDistance, Layers.vehicleCargoBuildModeMask)) {

				// The target becomes the current depth plus the gap to the hit. For example, a
				// local y of -1 and a hit at 1.5 give a target of 2.5.
				magnetTargetDistance = -magnet.localPosition.y + hit.distance;

			} else {
				magnetTargetDistance = magnetMaxDistance;
			}

			yield return new WaitForFixedUpdate();

		}

		_currentCraneState = CraneState.Stopped;

		// For dropping, a vehicle within 2 units is tried first, and then a build-mode container
		// slot within 1 unit. Cargo is released only if the container accepts it.
		if(_heldCargo != null) {
			// ground drop off
			Ray groundRay = new Ray(magnet.position, Vector3.down);
			if(Physics.Raycast(groundRay, out hit, 2.0f, Layers.vehicleMask)) {
				Part part = hit.collider.Part();
				if(part.IsCargoContainer) {

					if((part.IsCharacterContainer && part.CharacterContainer.IsEmpty()) || !part.IsCharacterContainer) {
						if(part.CargoContainer.TryAddCargo(_heldCargo.Part)) { // make sure no character is dropped onto an occupied space
							_heldCargo = null;
						}
                    }
                    
				}
			} else if(Physics.Raycast(magnet.position, Vector3.down, out hit, 1.0f, Layers.buildModeMask)) {
				Part part = hit.collider.Part();
				if(part.IsCargoContainer) {

					int indexOfSlot;
					if(IsPointInDistanceOfCargoSlot(magnet.position, part.CargoContainer, out indexOfSlot)) {
						if(part.CargoContainer.TryAddCargoInSlot(_heldCargo.Part, indexOfSlot)) {
							_heldCargo = null;
						}
					}

				}
			}
		}else {
			// Grabbing reparents the cargo to the magnet and hangs it one collider height below.
			Ray ray = new Ray(magnet.position, Vector3.down);
			// this is just for getting the cargos on the ground, therefore it hits them only if they are IsOnGround
			if(Physics.Raycast(ray, out hit, 2.0f, Layers.cargoMask)) {
				Part part = hit.collider.Part();
				if(part.IsCargo) {
					_heldCargo = part.Cargo;
					part.Transform.parent = magnet;
					part.Transform.localPosition = Vector3.zero + Vector3.down * hit.collider.bounds.size.y;
				}
			}
		}

		// A short pause at the bottom, then a rise to zero. After one second the crane unlocks for
		// rotation and a new lift.
		yield return new WaitForSeconds(0.15f);

		magnetTargetDistance = 0;
		_currentCraneState = CraneState.Up;

		yield return new WaitForSeconds(1);
		_currentCraneState = CraneState.Stopped;

		_rotationLocked = false;
		_craneRoutine = null;
	}

	protected override void DoCranePickup() {
		// The distance approaches the target by 5 * deltaTime of the remaining gap each frame.
		_magnetCurrentDistance = Mathf.Lerp(_magnetCurrentDistance, magnetTargetDistance, Time.deltaTime * 5);
		magnet.localPosition = new Vector3(magnet.localPosition.x, -_magnetCurrentDistance, magnet.localPosition.z); // -_magnetCurrentDistance to be negative

		float zeroToOnePercent = _magnetCurrentDistance * magnetMaxDistanceDivisor;

		// For example, a depth of 1.5 out of 3 gives 0.5, so the string scale is 1 + 4.9 * 0.5 =
		// 3.45.
		float magnetStringLength = magnetStringMinScale + magnetStringMaxScale * zeroToOnePercent;
		magnetString.localScale = new Vector3(magnetString.localScale.x, magnetStringLength, magnetString.localScale.z);

		// The cranks spin in proportion to depth. They run twice as fast and in reverse while
		// rising, and stay still when stopped.
		switch(_currentCraneState) {
			case CraneState.Down: {
				float rotationSpeed = zeroToOnePercent * 4;
				crank1.Rotate(Vector3.forward, rotationSpeed);
				crank2.Rotate(-Vector3.forward, rotationSpeed);
			} break;
			case CraneState.Up: {
				float rotationSpeed = zeroToOnePercent * 8;
				crank1.Rotate(-Vector3.forward, rotationSpeed);
				crank2.Rotate(Vector3.forward, rotationSpeed);
			} break;
		}
	}
}
