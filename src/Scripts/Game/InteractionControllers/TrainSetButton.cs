/*
 * Keeps the finished train set that waits beside the build area between train garage visits, in a
 * scene singleton used through static methods. Leaving the garage for build mode fetches the
 * completed set from TrainGarage, registers it and rolls it into place. Entering the garage hands
 * the waiting set back to TrainGarage. Other code can return a set with TryReturnTrainSet, check
 * whether a part belongs to the set, or test whether a pointer is over the touch shield.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class TrainSetButton : MonoBehaviour {
	
	public Transform trainSetGroup;
	public GameObject touchShield;

	private RectTransform rectTrasform;
	/// <summary>
	/// Length of the laid-out set in the group's local units. PositionTrainSetInCorner sets it, and
	/// RollOutTrain uses it to slide the set by its own length.
	/// </summary>
	private float trainLength;

	/// <summary>
	/// Null means no set is waiting, and TryReturnTrainSet only accepts a set in that case.
	/// </summary>
	private Part[] trainSet;
	private Transform trainGroup;

	private static TrainSetButton instance;

	private EnterExitTrainStallButton enterTrainStallButton;

	void Awake() {
		instance = this;
		rectTrasform = GetComponent<RectTransform>();
		enterTrainStallButton = GetComponent<EnterExitTrainStallButton>();
	}

	void Start() {
		GameEventManager.onSwitchedGameStateEvent += HandleOnSwitchedGameStateEvent;
	}

	void HandleOnSwitchedGameStateEvent(GameState oldGameState, GameState newGameState)
	{
		if(oldGameState == GameState.TrainGarageMode && newGameState == GameState.BuildMode) {

			GameController.BuildModePartsMenu.Activate ();
			// The set is only registered and rolled out when the garage returns a non-empty array.
			trainSet = TrainGarage.GetCompletedTrainSet();
			if(trainSet != null && trainSet.Length > 0) {
				TrainSetManager.RegisterTrainSet(trainSet);
				StartCoroutine(RollOutTrain());
			}
		} else if(newGameState == GameState.TrainGarageMode) {
			// Hands the waiting set, which may be null, to the garage; the field is not cleared
			// here.
			TrainGarage.TakeIn(GetWaitingTrainSet());
		}
	}

	public static bool PointerIsOverButton(PointerEventData eventData) {
		List<RaycastResult> uiRaycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, uiRaycastResults);
		
		
		// Returns true when any hit under the pointer is the touch shield, not only the topmost
		// hit.
		for(int i = 0; i < uiRaycastResults.Count; i++) {
			if(uiRaycastResults[i].gameObject == instance.touchShield) {
				return true;
			}
		}
		return false;
	}

	public static void Reset() {
		instance.trainSet = null;
		instance.trainLength = 0.0f;
		Destroy(instance.trainGroup.gameObject);
	}

	public static bool IsPartOfSet(Part part) {
		if(instance.trainSet != null) {
			for(int i = 0; i < instance.trainSet.Length; i++) {
				if(instance.trainSet[i] == part) {
					return true;
				}
			}
			return false;
		}
		return false;
	}

	public static Part GetFirstPartOfSet() {
		if(instance.trainSet != null) {
			return instance.trainSet[0];
		}
		return null;
	}

	public static Part[] GetWaitingTrainSet() {
		return instance.trainSet;
	}

	/// <summary>
	/// Returns false and ignores the set when one is already waiting. Otherwise it either lays the
	/// set out and opens the garage on the next frame, or rolls it out.
	/// </summary>
	public static bool TryReturnTrainSet(Part[] set, bool enterTrainGarage) {
		if(instance.trainSet == null) {
			instance.trainSet = set;
			if(enterTrainGarage) {
				instance.trainGroup = instance.PositionTrainSetInCorner();
				instance.StartCoroutine(instance.EnterTrainGarageRoutine());
			} else {
				instance.StartCoroutine(instance.RollOutTrain());
			}
			return true;
		}
		return false;
	}

	IEnumerator EnterTrainGarageRoutine() {
		// Waits one frame before simulating the click on the enter button.
		yield return null;
		enterTrainStallButton.OnClickedButton();
	}

	public IEnumerator RollOutTrain() {
		yield return null;
		if(UserProfileManager.ActiveProfile != null && ! UserProfileManager.ActiveProfile.canPlaceTrains) {
			GameEventManager.ThrowCharacter2DShowSpeechBubbleEvent("TutorialBubbleDragTrain", 7.0f);
		}
		trainGroup = PositionTrainSetInCorner();
		if(trainGroup != null) {
			// The target is the start position moved right by the train length times the group
			// scale, plus the button width times its scale. Example: length 4, scale 2 and width
			// 100 at scale 1 give 8 + 100 = 108 units to the right.
			Vector3 targetPos = trainGroup.localPosition + Vector3.right*trainLength*trainGroup.localScale.x;
			targetPos += Vector3.right*rectTrasform.sizeDelta.x*rectTrasform.localScale.x;
			MotorizedVehicle loco = trainSet[0].Vehicle as MotorizedVehicle;
			// The first part's vehicle is treated as the locomotive that stores the rest of the
			// set as followers.
			loco.SaveFollowerInformation(trainSet);
			loco.PathingAI.IsFlipped = false;

			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("position", targetPos);
			args.Add("time", 1.0f);
			args.Add("easetype", iTween.EaseType.easeOutCubic);
			args.Add("islocal", true);
			// iTween moves the group in local space over one second with a cubic ease-out.
			iTween.MoveTo(trainGroup.gameObject, new Hashtable(args));
		}
	}

	public void OnRollOutTrainComplete() {
		Debug.Log("chuu chuu!");
	}

	/// <summary>
	/// Lays the parts nose to tail along negative local z, placing each part's center half its
	/// depth past the previous part's end. Example: extents 1 and 2 put the centers at -1 and -4
	/// and end at -6, so trainLength is 6. Returns null for an empty set.
	/// </summary>
	Transform PositionTrainSetInCorner () {
		if(trainSet.Length > 0) {
			Transform group = new GameObject("TrainSet").transform;
			group.position = Vector3.zero;
			float zOffset = 0.0f;
			for(int i = 0; i < trainSet.Length; i++) {
				trainSet[i].Transform.parent = group;
				trainSet[i].Transform.localRotation = Quaternion.identity;

				zOffset -= trainSet[i].Vehicle.Bounds.extents.z;
				trainSet[i].Transform.localPosition = Vector3.forward*zOffset;

				zOffset -= trainSet[i].Vehicle.Bounds.extents.z;
			}

			group.parent = trainSetGroup;
			group.localPosition = new Vector3(0.0f, 0.0f, 50.0f); // Offscreen
			group.localScale *= 1.75f;
			group.localScale *= BuildModeCameraMover.GetCurrentZoomFactor();
			// The 90 degree turn about y maps the row's negative z onto the parent's negative x.
			// The set therefore trails to the left of the group's origin, and RollOutTrain's
			// rightward move slides it out by its length.
			group.localRotation = Quaternion.Euler(0.0f,90.0f,0.0f);
			trainLength = Mathf.Abs(zOffset);

			return group;
		}
		return null;
	}

	void OnDestroy() {
		GameEventManager.onSwitchedGameStateEvent -= HandleOnSwitchedGameStateEvent;
	}
}
