/*
 * Runs the crane's control panel and its scripted tutorial. Activate wires the lift, rotation,
 * wagon-switch and go controls to the part's crane, and Deactivate unwires them. Docking events
 * from GameEventManager enable the wagon and go buttons only while this crane's docking spot holds
 * a train. During the tutorial the controls stay locked and are opened one at a time. Each step
 * rotates the crane into a target window, then presses lift, and finally presses go after the
 * cargo reaches a slot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CraneHUD : HUD {

	public Slider rotationSlider;
	public Button craneLiftButton;
	public Button switchWagon;
	public Button trainGo;

	/// <summary>
	/// Made once in Awake and reused on every Activate; its listener is added per activation and
	/// cleared in Deactivate.
	/// </summary>
	EventTrigger.Entry _dragEndEntry;
	EventTrigger _rotationSliderDragEnd;

	private Crane crane;
	private bool rotatedRight;
	private GameObject tutorialHand;

	EventTrigger.Entry _dragEntry;
	EventTrigger _rotationSliderDrag;

	/// <summary>
	/// The EventTrigger is added to the slider here, so it exists only once however many times the
	/// HUD is activated.
	/// </summary>
	private void Awake(){
		GameObject rotationSliderGo = rotationSlider.gameObject;
		_rotationSliderDragEnd = rotationSliderGo.AddComponent<EventTrigger> ();
		_dragEndEntry = new EventTrigger.Entry();
		_dragEndEntry.eventID = EventTriggerType.EndDrag;

		// These subscriptions last for the object's lifetime and are dropped only in OnDestroy, so
		// docking events arrive even while the HUD is inactive; the handlers guard with a null
		// check on crane.
		GameEventManager.onTrainStopsAtVehicleDockingSpot += OnStopAtVehicleDockingSpot;
		GameEventManager.onTrainLeavesVehicleDockingSpot += OnTrainLeavesVehicleDockingSpot;
	}

	public override void Activate(Part part){

		crane = part.Crane;
		craneLiftButton.onClick.AddListener (OnLiftButtonClick);
		rotationSlider.onValueChanged.AddListener (crane.OnRotationValueChanged);
		switchWagon.onClick.AddListener (crane.OnSwitchWagonButtonClick);
		trainGo.onClick.AddListener (OnTrainGoButtonClick);

		// An empty spot means no train to load, so switching wagons and sending the train are
		// disabled.
		if (crane.Part.VehicleDockingSpot.IsFree ()) {
			switchWagon.interactable = false;
			trainGo.interactable = false;
		} else {
			switchWagon.interactable = true;
			trainGo.interactable = true;
		}

		AddOnDragEndEventTrigger ();

		// The tutorial locks every control here; the tutorial routines unlock them one step at a
		// time.
		if (Tutorial.TutorialInProgress) {
			trainGo.interactable = false;
			switchWagon.interactable = false;
			craneLiftButton.interactable = false;
			rotationSlider.interactable = false;
			// If no train is docked yet, the tutorial starts later from
			// OnStopAtVehicleDockingSpot.
			if(!crane.Part.VehicleDockingSpot.IsFree()){
				StartCraneHUDTutorial (); 
			}
		}

	}

	private void StartCraneHUDTutorial(){
		tutorialHand = (GameObject) Instantiate (Resources.Load ("GUI/TutorialHandDragLeverRight"));
		tutorialHand.transform.SetParent (rotationSlider.transform, false);

		// The first step asks for a rotation that reaches 260 from below, which is accepted
		// anywhere from 260 through 270.
		StartCoroutine(SliderInteractionDuringTutorialRoutine(260f, true));
	}

	public void OnLiftButtonClick(){
		// The lift button is locked again after its tutorial press, so it can't be pressed twice
		// during the step.
		if (Tutorial.TutorialInProgress && tutorialHand != null) {
			Destroy (tutorialHand);
			tutorialHand = null;
			craneLiftButton.interactable = false;
		}
		crane.OnLiftButtonClick ();
	}

	public void OnTrainGoButtonClick(){
		if (Tutorial.TutorialInProgress && tutorialHand != null) {
			Destroy (tutorialHand);
			tutorialHand = null;
		}
		crane.OnTrainGoButtonClick ();
	}

	public override void Deactivate(Part part){

		craneLiftButton.onClick.RemoveListener (OnLiftButtonClick);
		rotationSlider.onValueChanged.RemoveListener (crane.OnRotationValueChanged);
		switchWagon.onClick.RemoveListener (crane.OnSwitchWagonButtonClick);
		trainGo.onClick.RemoveListener (OnTrainGoButtonClick);
		RemoveOnDragEndEventTrigger ();

		crane = null;
	}

	public void OnSliderDragEnd(){
		// Setting the value also calls the slider's onValueChanged listeners, so the crane
		// receives a 0 rotation input when the drag ends.
		rotationSlider.value = 0f;
	}

	private void AddOnDragEndEventTrigger(){
		_dragEndEntry.callback.AddListener (delegate(BaseEventData eventData) {
			OnSliderDragEnd();
		});
		_rotationSliderDragEnd.triggers.Add (_dragEndEntry);
	}

	private void RemoveOnDragEndEventTrigger(){
		// The entry is made in Awake, so this check holds unless Deactivate runs before Awake.
		if (_dragEndEntry != null) {
			_dragEndEntry.callback.RemoveAllListeners ();
			_rotationSliderDragEnd.triggers.Remove (_dragEndEntry);
		}
	}

	private void OnStopAtVehicleDockingSpot(VehicleDockingSpot spot, Vehicle vehicle){
		if (crane != null && crane.Part.VehicleDockingSpot == spot) {
			if (Tutorial.TutorialInProgress) {
				StartCraneHUDTutorial ();
			} else {
				switchWagon.interactable = true;
				trainGo.interactable = true;
			}
		}
	}

	private void OnTrainLeavesVehicleDockingSpot(VehicleDockingSpot spot, Vehicle vehicle){
		if (crane != null && crane.Part.VehicleDockingSpot == spot) {
			switchWagon.interactable = false;
			trainGo.interactable = false;
		}
	}

	/// <summary>
	/// The target is checked once per frame against a 10-degree window. With the higher flag and a
	/// target of 260, any angle from 260 to 270 passes. Without the flag and a target of 360, any
	/// angle from 350 to 360 passes.
	/// </summary>
	private IEnumerator SliderInteractionDuringTutorialRoutine(float targetRotation, bool rotationValueSholdBeHigher){
		rotationSlider.interactable = true;
		bool reachedTargetRotation = false;
		while (!reachedTargetRotation) {
			yield return null;
			float craneRot = crane.GetCraneRotation ();
			if(rotationValueSholdBeHigher){
				reachedTargetRotation = (craneRot >= targetRotation && craneRot <= targetRotation + 10f);
			}else{
				reachedTargetRotation = (craneRot <= targetRotation && craneRot >= targetRotation - 10f);
			}
		}

		OnSliderInteractionEndTutorial ();
	}

	/// <summary>
	/// The first call happens after the rightward turn. It sets rotatedRight and waits for the
	/// crane to pick up cargo before the leftward turn. The second call waits for the cargo to land
	/// in a slot.
	/// </summary>
	public void OnSliderInteractionEndTutorial(){
		rotationSlider.value = 0f;
		Destroy(tutorialHand);
		tutorialHand = null;
		crane.OnSliderDragEnd ();
		rotationSlider.interactable = false;
		// Clearing the selection keeps the now-locked slider from holding keyboard or controller
		// focus.
		EventSystem.current.SetSelectedGameObject(null);

		if (!rotatedRight) {
			rotatedRight = true;
			TutorialEventManager.Instance.onCranePickedUpCargoEvent += HandleCranePickedUpCargoEvent;
		} else {
			GameEventManager.onAddedCargoToSlot += HandleAddedCargoToCraneSlotEvent;
		}

		// In either case the next step is pressing lift, so a hand is placed on that button and
		// the button is unlocked.
		tutorialHand = (GameObject) Instantiate (Resources.Load ("GUI/TutorialHand"));
		tutorialHand.transform.SetParent (craneLiftButton.transform, false);
		craneLiftButton.interactable = true;
	}

	public void HandleCranePickedUpCargoEvent(){
		tutorialHand = (GameObject) Instantiate (Resources.Load ("GUI/TutorialHandDragLeverLeft"));
		tutorialHand.transform.SetParent (rotationSlider.transform, false);
		// The second rotation step turns back toward 360, approaching it from above.
		StartCoroutine(SliderInteractionDuringTutorialRoutine(360f, false));
	}

	//We need this because HandleCranePickedUpCargoEvent is fired before the droppable is added to the crane.
	//So we can't get a call back straight away.
	public void HandleAddedCargoToCraneSlotEvent(Part cargo, CargoContainer container, int slotIndex){
		print ("CraneHUD HandleAddedCargoToSlotEvent");
		trainGo.interactable = true;
		tutorialHand = (GameObject) Instantiate (Resources.Load ("GUI/TutorialHand"));
		tutorialHand.transform.SetParent (trainGo.transform, false);
		// It unsubscribes after the first call, so later cargo events don't place more tutorial
		// hands.
		GameEventManager.onAddedCargoToSlot -= HandleAddedCargoToCraneSlotEvent;
	}

	private void OnDestroy(){
		GameEventManager.onTrainStopsAtVehicleDockingSpot -= OnStopAtVehicleDockingSpot;
		GameEventManager.onTrainLeavesVehicleDockingSpot -= OnTrainLeavesVehicleDockingSpot;
	}

}
