/*
 * Gives manual control of a pathing vehicle through a signed target-speed lever. It also shows a
 * speed needle and an animated target indicator. Activate takes control and sets the lever from
 * the AI's target speed and direction flip. UpdateHUD then sends the lever value every update. In
 * the tutorial, reverse is blocked and the lever jumps to near full speed once pushed far enough.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VehicleHUD : HUD {

	public Slider targetSpeedLever;
	public Transform currentSpeedMeter;
	public Button stopButton;

	//secondary
	public Button hornButton;
	public Animator speedIndicatorAnimator;

	public AudioClip clip;

	private int _indicatorTargetSpeed;

	private PathingAI _connectedAI;
	private Part _vehiclePart;
	private float _smoothedTargetSpeed;

	private bool forceSpeed_Tutorial;

	private void Awake(){
		_indicatorTargetSpeed = Animator.StringToHash ("TargetSpeed");

		if (Tutorial.TutorialInProgress) {
			// The hand is placed only if the tutorial is running when this object wakes.
			GameObject tutorialHand = (GameObject) Instantiate (Resources.Load ("GUI/TutorialHandDragLever"));
			tutorialHand.transform.SetParent (targetSpeedLever.transform, false);
			TutorialEventManager.Instance.onTrainDetectedDockingSpotEvent += HandleTrainDetectedStationTutorialEvent;
		}
	}



	private void OnDestroy(){
		TutorialEventManager.Instance.onTrainDetectedDockingSpotEvent -= HandleTrainDetectedStationTutorialEvent;
	}

	public override void Activate(Part part){

		if (part.IsVehicle) {
			_connectedAI = part.Vehicle.AI as PathingAI;
			_vehiclePart = part;
		}

		hornButton.onClick.AddListener (HornToot);
		stopButton.onClick.AddListener (StopButtonPressed);

		if (Tutorial.TutorialInProgress) {
			cameraButton.interactable = false;
			stopButton.interactable = false;
		}
		_connectedAI.TakeManualControl ();
		// CurrentFlip gives the lever's sign, so a flipped vehicle shows its target speed as a
		// negative lever value.
		targetSpeedLever.value = _connectedAI.targetSpeed * _connectedAI.CurrentFlip;
		_smoothedTargetSpeed = targetSpeedLever.value;
	}



	public override void Deactivate(Part part){
		hornButton.onClick.RemoveListener (HornToot);
		stopButton.onClick.RemoveListener (StopButtonPressed);
		_vehiclePart = null;
		_connectedAI = null;
	}

	public void HandleTrainDetectedStationTutorialEvent(){
		forceSpeed_Tutorial = true;
	}

	public override void UpdateHUD(){
		if (_vehiclePart.IsVehicle && _connectedAI != null) {

			bool andThenFastForward = false;
			float val = targetSpeedLever.value;

			if (Tutorial.TutorialInProgress) {
				//the player is not allowed to go in reverse
				val = Mathf.Max (0, val);

				//if the player has set the lever forward than 35% or if we are detecting that the train is about to go into a dockingSpot (to prevent any issues)
				//we force the lever to go forward and therefore the train to go full speed
				if (val >= 0.35f || forceSpeed_Tutorial) {
					val = 0.9f;
					// Once the lever sits at 0.9, each later update meets the 0.35 test again, so
					// the started-train event fires every update for the rest of the tutorial.
					targetSpeedLever.value = 0.9f;
					andThenFastForward = true;
					TutorialEventManager.Instance.onTrainDetectedDockingSpotEvent -= HandleTrainDetectedStationTutorialEvent;
				}
			}

			_connectedAI.RequestTargetSpeed (val);
			// The needle turns -90 degrees per unit of speed, so full forward gives -90 and half
			// reverse gives 45.
			float speedMeterRot = FromSpeedToMeterRotation (_connectedAI.CurrentSpeed * _connectedAI.CurrentFlip);
			currentSpeedMeter.rotation = Quaternion.AngleAxis (speedMeterRot, Vector3.forward);

			// Moves the indicator toward the AI's value by about 5% of the remaining gap per frame
			// at 60 frames per second.
			_smoothedTargetSpeed = Mathf.Lerp (_smoothedTargetSpeed, _connectedAI.GetIndicatorSpeedForUIAnimations () * _connectedAI.CurrentFlip, Time.deltaTime * 3.0f);

			speedIndicatorAnimator.SetFloat (_indicatorTargetSpeed, _smoothedTargetSpeed);

			// The event is thrown after the new speed request, so listeners see the train already
			// told to go.
			if (andThenFastForward) {
				TutorialEventManager.ThrowStartedTrainEvent ();
			}
		}
	}

	private float FromSpeedToMeterRotation(float speed){
		return -90f * speed;
	}

	private void StopButtonPressed(){
		targetSpeedLever.value = 0f;
		// The request is sent at once instead of waiting for the next UpdateHUD.
		_connectedAI.RequestTargetSpeed (targetSpeedLever.value);
	}

	public void HornToot(){
		AudioSource.PlayClipAtPoint(clip, Vector3.zero);
	}

	public void HornEmitSteam(){
		(_connectedAI.Vehicle as MotorizedVehicle).EmitSteamParticleBurst();
	}

}
