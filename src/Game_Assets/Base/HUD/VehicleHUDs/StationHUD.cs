/*
 * Offers a button that sends a train away from one docking spot, and shows it only while that spot
 * is occupied. SetVehicleDockingSpot must run before Activate, which reads the spot. The tutorial
 * limits the button to the moment a hand is shown on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StationHUD : HUD {

	public Animator goButtonAnimator;
	public Button trainGOButton;

	private int _goHash = Animator.StringToHash("Go");

	private VehicleDockingSpot _spot;
	private GameObject tutorialHand;

	private void Awake(){
		GameEventManager.onTrainStopsAtVehicleDockingSpot += OnTrainStopAtVehicleDockingSpot;
		GameEventManager.onTrainLeavesVehicleDockingSpot += OnTrainLeavesVehicleDockingSpot;
	}

	public void SetVehicleDockingSpot(VehicleDockingSpot spot){
		_spot = spot;
	}

	private void OnTrainStopAtVehicleDockingSpot(VehicleDockingSpot spot, Vehicle vehicle){
		// Events from other spots are ignored, and so are all events while no spot is assigned.
		if (spot != null && _spot == spot) {
			trainGOButton.gameObject.SetActive (true);
		}
	}

	public override void Activate(Part part){

		trainGOButton.onClick.AddListener (TrainGo);

		if (_spot.IsFree ()) {
			trainGOButton.gameObject.SetActive (false);
		} else {
			trainGOButton.gameObject.SetActive (true);
		}
	}

	public override void Deactivate(Part part){
		trainGOButton.onClick.RemoveListener (TrainGo);
	}

	public void TrainGo()
	{
		// During the tutorial a press is ignored until ShowTutorialHand(true) has placed the hand.
		if(Tutorial.TutorialInProgress && tutorialHand == null){
			return;
		}
		print ("train go!");
		goButtonAnimator.SetTrigger (_goHash);
		// The release event names this HUD's spot.
		GameEventManager.ThrowVehicleDockingSpotReleaseVehicleEvent (_spot);

		//TUTORIAL
		if (Tutorial.TutorialInProgress) {
			TutorialEventManager.ThrowStartedTrainEvent();
			ShowTutorialHand (false);
		}
		//END TUTORIAL
	}

	//TUTORIAL
	public void ShowTutorialHand(bool show){
		if (show) {
			// Each call with true spawns a new hand.
			tutorialHand = (GameObject) Instantiate (Resources.Load ("GUI/TutorialHand"));
			tutorialHand.transform.SetParent (trainGOButton.transform, false);
		} else if (tutorialHand != null) {
			Destroy (tutorialHand);
			tutorialHand = null;
		}
	}
	//END TUTORIAL

	private void OnTrainLeavesVehicleDockingSpot(VehicleDockingSpot spot, Vehicle vehicle){
		if (spot != null && _spot == spot) {
			trainGOButton.gameObject.SetActive (false);
		}
	}

	public void OnDestroy(){
		GameEventManager.onTrainStopsAtVehicleDockingSpot -= OnTrainStopAtVehicleDockingSpot;
		GameEventManager.onTrainLeavesVehicleDockingSpot -= OnTrainLeavesVehicleDockingSpot;
	}

}
