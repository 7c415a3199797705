/*
 * Drives the small crane, whose arm swings down instead of lowering a string. Its routine casts a
 * single ray to set a target depth, lets the arm move for a fixed 0.4 seconds, and freezes it
 * wherever it got to. It then drops or grabs cargo at cargoSpot and raises the arm. Each frame,
 * DoCranePickup eases the distance toward its target and turns the arm and crank by the fraction
 * reached.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CraneSmall : Crane {

	public Transform arm;
	public Transform crank;

	private float _armMaxRotation;
	public Transform cargoSpot;
	public Transform rayTransform;

	protected override void Start() {
		base.Start();
	}


	public override IEnumerator CraneRoutine() {


		_currentCraneState = CraneState.Down;

		float heldCargoHeight = _heldCargo == null ? 0 : _heldCargo.cargoCollider.bounds.size.y;

		RaycastHit hit;
		// Unlike the big crane, this ray is cast once, along the ray transform's down axis. It is
		// offset by the held cargo's height.
		if(Physics.Raycast(rayTransform.position - rayTransform.up * heldCargoHeight, -rayTransform.up, out hit, magnetMaxDistance, Layers.vehicleCargoBuildModeMask)) {
			Debug.Log("hit " + hit.distance);

			Part hitpart = hit.collider.Part();

			float offsetForEmptyCargo = 0.2f;

			// An empty container on a vehicle gets a deeper reach of 0.6 instead of 0.2.
			if(hitpart != null && hitpart.IsCargoContainer && !hitpart.CargoContainer.HasCargo() && hitpart.IsVehicle) {
				Debug.Log("empty");
				offsetForEmptyCargo = 0.6f;
			}

			float percent = _magnetCurrentDistance * magnetMaxDistanceDivisor;
			// The fraction times the maximum is just the current distance. So with a current
			// distance of 0, a hit at 1.2 and an offset of 0.2, the target is 1.4.
			float change = percent * magnetMaxDistance + hit.distance + offsetForEmptyCargo;

			magnetTargetDistance = change;


		} else {
			magnetTargetDistance = magnetMaxDistance;
		}

		yield return new WaitForSeconds(0.4f);

		// Whatever distance was reached after 0.4 seconds becomes the stopping point, even if the
		// target was not met.
		magnetTargetDistance = _magnetCurrentDistance;
		_currentCraneState = CraneState.Stopped;

		yield return null;

		if(_heldCargo != null) {
			// ground drop off
			if(Physics.Raycast(cargoSpot.position, -cargoSpot.up, out hit, 1.0f, Layers.vehicleMask)) {
				Part part = hit.collider.Part();
				if(part.IsCargoContainer && ((part.IsCharacterContainer && part.CharacterContainer.IsEmpty()) || !part.IsCharacterContainer)) {
					if(part.CargoContainer.TryAddCargo(_heldCargo.Part)) { // make sure no character is dropped onto an occupied space
						_heldCargo = null;
					}
				}
			} else if(Physics.Raycast(cargoSpot.position, -cargoSpot.up, out hit, 1.0f, Layers.buildModeMask)) {
				Part part = hit.collider.Part();
				if(part.IsCargoContainer) {// try to add cargo onto a designated position
					int slotIndex;
					if(IsPointInDistanceOfCargoSlot(cargoSpot.position, part.CargoContainer, out slotIndex)) {
						if(part.CargoContainer.TryAddCargoInSlot(_heldCargo.Part, slotIndex)) {
							_heldCargo = null;
						}
					}
				}
			}
		} else {
			Ray ray = new Ray(cargoSpot.position, -cargoSpot.up);
			// this is just for getting the cargos on the ground, therefore it hits them only if they are IsOnGround
			if(Physics.Raycast(ray, out hit, 1.0f, Layers.cargoMask)) {
				Part part = hit.collider.Part();
				if(part.IsCargo) {
					part.Transform.parent = cargoSpot;
					part.Transform.localPosition = Vector3.zero + Vector3.down * hit.collider.bounds.size.y;
					_heldCargo = part.Cargo;

					// During the tutorial, a successful pickup raises a tutorial event.
					if(Tutorial.TutorialInProgress) {
						TutorialEventManager.ThrowCranePickedUpCargoEvent();
					}
				}
			}
		}

		yield return new WaitForSeconds(0.1f);

		magnetTargetDistance = 0;
		_currentCraneState = CraneState.Up;

		yield return new WaitForSeconds(0.6f);
		_currentCraneState = CraneState.Stopped;

		_rotationLocked = false;
		_craneRoutine = null;
	}

	protected override void DoCranePickup() {
		// Keeps the magnet's world rotation tied to the crane's rotation, however far the arm
		// swings.
		magnet.rotation = Quaternion.Euler(Vector3.down) * craneRotationTransform.rotation;

		_magnetCurrentDistance = Mathf.Lerp(_magnetCurrentDistance, magnetTargetDistance, Time.deltaTime * 8);

		float zeroToOnePercent = _magnetCurrentDistance * magnetMaxDistanceDivisor;

		// At full distance the arm turns 85 degrees and the crank turns four times as far. At half
		// distance the arm turns 42.5 degrees and the crank 170 degrees.
		Quaternion targetRotationMagnet = Quaternion.Euler(0, 0, 85 * zeroToOnePercent);
		arm.localRotation = targetRotationMagnet;

		Quaternion targetRotation = Quaternion.Euler(0, 0, 85 * zeroToOnePercent * 4);
		crank.localRotation = targetRotation;
	}
}
