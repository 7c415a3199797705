/*
 * A tray button for one part type: CreateButton builds it from PartData, and a leftward drag
 * spawns the part and hands the rest of the drag to it, while other drags scroll the tray.
 * totalItemAmount is the limit and currentItemAmount the stock still in hand, both -1 for
 * unlimited parts. Stock falls by one per spawn, rises when a part with the same name is
 * destroyed, and stays between 0 and the limit. GetPartDataUserMod turns this state back into a
 * save record.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class CreatePartButton : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler, UnityEngine.EventSystems.IPointerDownHandler 
{
	public Image iconImage;
	public ItemCounter itemCounter;

	[HideInInspector]
	public RectTransform rectTransform;
	[HideInInspector]
	public BuildGUI owner;

	private string partName;
	private string partCategory;
	private int totalItemAmount;
	private int currentItemAmount;
	private bool isUnlocked;
	private bool isNew;
	private GameObject forwardEventTarget;
	private Vector2 pointerDownPosition;
	private ParticleSystem glitter;
	private PartData data;
	
	private GameObject tutorialHand;
	private bool inputAllowedDuringTutorial;

	/// <summary>
	/// Loads the small or large prefab and copies partData into it. With the database's ignore flag
	/// set, the counter gets -1, which ItemCounter hides, and no dimming, greying or glitter is
	/// applied. Otherwise empty stock dims the icon, a locked part is greyed with a hidden counter,
	/// and a new part gets glitter that OnEnable plays.
	/// </summary>
	public static CreatePartButton CreateButton(string bgColor, PartData partData, string partCategoryName, bool isSmall)
	{
		string path = isSmall ? "GUI/CreatePartButtonSmall" : "GUI/CreatePartButton";
		GameObject buttonGO = (GameObject)GameObject.Instantiate(Resources.Load(path));
		CreatePartButton button = buttonGO.GetComponent<CreatePartButton>();
		button.rectTransform = buttonGO.GetComponent<RectTransform>();
		button.iconImage.sprite = partData.menuIcon;
		button.iconImage.SetNativeSize();
		
		if (partData.amountIsUnlimited) {
			button.totalItemAmount = -1;
			button.currentItemAmount = -1;
		} else {
			button.totalItemAmount = partData.GetUserModifiedAmount();
			button.currentItemAmount = Mathf.Max(partData.GetLevelModifiedAmount(), 0);
		}
		
		button.isUnlocked = partData.isAvailableFromStart || partData.IsUnlockedByUser();
		button.data = partData;
		button.partName = partData.partPrefabName;
		button.partCategory = partCategoryName;
		button.isNew = partData.IsNew();

		if (PartDatabase.Instance.IgnoreItemAmountAndAvailability) {
			button.itemCounter.SetCounter(-1);
		} else {
			if (partData.amountIsUnlimited) {
				button.itemCounter.gameObject.SetActive(false);
			} else {
				button.itemCounter.SetCounter(button.currentItemAmount);
				if (button.currentItemAmount == 0) {
					button.MakeIconTransparent(true);
				}
			}

			if (!button.isUnlocked) {
				button.GreyoutIcon(true);
				button.itemCounter.SetCounter(0);
			}

			if (button.isNew) {
				button.AddGlitter(false);
			}
		}

		return button;
	}

	void Awake() 
	{
		GameEventManager.onDestroyedPart += HandleDestroyedPartEvent;
	}

	void OnEnable() 
	{
		if (glitter != null) {
			glitter.Play();
		}

		// During the tutorial only the Straight4 button gets a hand hint, and only once. The hand
		// is placed at a fixed offset from the button, then reparented three levels up while
		// keeping its world position. This also enables the button's tutorial input until a
		// correct placement is reported.
		if (Tutorial.TutorialInProgress && partName == "Straight4" && tutorialHand == null) {
			Debug.Log("Build meny tut hand");
			tutorialHand = (GameObject)GameObject.Instantiate(Resources.Load("GUI/TutorialHandDragTrack"));
			tutorialHand.transform.SetParent(this.transform, false);
			tutorialHand.GetComponent<RectTransform>().anchoredPosition += new Vector2(-75f, -15f); 
			tutorialHand.transform.SetParent(this.transform.parent.parent.parent, true);
			inputAllowedDuringTutorial = true;

			TutorialEventManager.Instance.onPlacedTrackEvent += HandleOnPlacedTrackTutorialEvent;
		}
	}

	/// <summary>
	/// A correct placement unsubscribes, blocks this button's tutorial input and destroys the hand;
	/// a wrong one shows the hand again after SpawnPart hid it.
	/// </summary>
	public void HandleOnPlacedTrackTutorialEvent(bool isCorrectlyPlaced) {
		if (isCorrectlyPlaced) {
			TutorialEventManager.Instance.onPlacedTrackEvent -= HandleOnPlacedTrackTutorialEvent;
			inputAllowedDuringTutorial = false;
			GameObject.Destroy(tutorialHand);
			tutorialHand = null;
		} else {
			tutorialHand.SetActive(true);
		}
	}

	/// <summary>
	/// Unlocks a locked part and marks it new; for limited parts it also raises both limit and
	/// stock by amountAdjustment, then autosaves.
	/// </summary>
	public void OnLevelUpReward(int amountAdjustment)
	{
		if (!isUnlocked) {
			isUnlocked = true;
			GreyoutIcon(false);
			AddGlitter(false);
			isNew = true;
		}
		iTween.PunchScale(iconImage.gameObject, new Vector3(1f, 1f, 0f), 1f);

		if (!data.amountIsUnlimited) {
			AdjustTotalItemAmount(amountAdjustment);
		}

		SaveLoadManager.AutoSave(false);
	}

	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (owner.AllowInput) {
			pointerDownPosition = eventData.position;
		}
	}

	public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (owner.AllowInput) {
			Vector2 dragVector = eventData.position - pointerDownPosition;

			// The angle is the drag's slope from horizontal in degrees: (-10, 20) gives about 63.4
			// and spawns, while (-10, 30) gives about 71.6 and does not.
			if (dragVector.x < 0)
			{
				float angle = Mathf.Atan(Mathf.Abs(dragVector.y) / Mathf.Abs(dragVector.x)) * (180 / Mathf.PI);
				if (angle <= 70)
				{
					if (GameController.InteractionLock.IsOpen) {
						// In the tutorial only a button with tutorial input enabled may spawn.
						if (Tutorial.TutorialInProgress && inputAllowedDuringTutorial) {
							forwardEventTarget = SpawnPart(eventData);
							if (forwardEventTarget != null) {
								Tutorial.OnPickedUpTrack(forwardEventTarget.GetComponent<Part>());
							}
						} else if (!Tutorial.TutorialInProgress) {
							forwardEventTarget = SpawnPart(eventData);
						}
					}
				}
			}

			// A drag that spawned nothing scrolls the tray, except during the tutorial, where it
			// is dropped.
			if (forwardEventTarget == null && !Tutorial.TutorialInProgress) {
				forwardEventTarget = BuildGUI.GetScrollRectGameObject();
			}

			// OnDrag and OnEndDrag keep forwarding to this same target until the drag ends.
			if (forwardEventTarget != null) {
				UnityEngine.EventSystems.ExecuteEvents.Execute(forwardEventTarget, eventData, UnityEngine.EventSystems.ExecuteEvents.beginDragHandler);
			}
		}
	}

	public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (owner.AllowInput && forwardEventTarget != null) {
			UnityEngine.EventSystems.ExecuteEvents.Execute(forwardEventTarget, eventData, UnityEngine.EventSystems.ExecuteEvents.dragHandler);
		}
	}

	public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData) 
	{
		if (owner.AllowInput) {
			if (forwardEventTarget != null) {
				UnityEngine.EventSystems.ExecuteEvents.Execute(forwardEventTarget, eventData, UnityEngine.EventSystems.ExecuteEvents.endDragHandler);
			}
			forwardEventTarget = null;
		}
	}

	public void AddGlitter(bool play)
	{
		if (glitter == null) {
			GameObject glitterGO = (GameObject)GameObject.Instantiate(Resources.Load("GUI/TrayIconGlitterEffect"));
			glitter = glitterGO.GetComponent<ParticleSystem>();
			glitterGO.transform.SetParent(iconImage.transform, false);
		}
		if (play) {
			glitter.Play();
		}
	}

	/// <summary>
	/// Returns null when there is nothing to save: an unlimited part available from the start is
	/// saved only while new. The unlock flag is written only for parts not available from the
	/// start, and the limit, not the current stock, only for limited parts.
	/// </summary>
	public PartDataUserMod GetPartDataUserMod()
	{
		if (data != null) {
			bool include = false;
			if (!data.amountIsUnlimited || !data.isAvailableFromStart) {
				include = true;
			} else if (isNew) {
				include = true;
			}
			
			if (include) {
				PartDataUserMod pdum = new PartDataUserMod();
				pdum.partPrefabName = partName;
				pdum.partCategoryName = partCategory;
				
				if (!data.isAvailableFromStart) {
					pdum.isUnlocked = isUnlocked;
				}
				if (!data.amountIsUnlimited) {
					pdum.amount = totalItemAmount;
				}
				pdum.isNew = isNew;
				
				return pdum;
			}
		}

		return null;
	}

	private void MakeIconTransparent(bool makeTransparent)
	{
		if (makeTransparent) {
			iconImage.color = new Color(1f, 1f, 1f, 0.5f);
		} else {
			iconImage.color = Color.white;
		}
	}

	private void GreyoutIcon(bool greyout)
	{
		if (greyout) {
			iconImage.color = new Color(0, 0, 0, 0.5f);
		} else {
			iconImage.color = Color.white;
		}
	}

	/// <summary>
	/// Returns null when stock is empty or the part is locked, unless the ignore flag is set.
	/// Otherwise it removes the glitter after one second, clears the new flag and takes one from
	/// stock. It then creates the part under the pointer at a fixed height of 95, already picked up
	/// by the press.
	/// </summary>
	private GameObject SpawnPart(UnityEngine.EventSystems.PointerEventData eventData) 
	{
		if (currentItemAmount == 0 || !isUnlocked) {
			if (!PartDatabase.Instance.IgnoreItemAmountAndAvailability) {
				return null;
			}
		}

		if (glitter != null) {
			glitter.Stop();
			GameObject.Destroy(glitter.gameObject, 1f);
		}
		isNew = false;
		AdjustItemAmount(-1);
		
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(eventData.position);
		worldPoint.y = 95f;
			
		Part part = PartCreator.Create(partName, partCategory, worldPoint);
		PartMover partMover = part.GetComponent<PartMover>();
		bool isUnderPressGesture = true;
		partMover.PickUp(eventData, isUnderPressGesture);

		if (Tutorial.TutorialInProgress && tutorialHand != null) {
			tutorialHand.SetActive(false);
		}

		return part.gameObject;
	}

	/// <summary>
	/// Skipped for unlimited parts. Stock is clamped to 0..limit: with stock 2 and limit 3, +5
	/// gives 3 and -4 gives 0. Transparency changes only when stock crosses zero.
	/// </summary>
	public void AdjustItemAmount(int adjustment) 
	{
		if (currentItemAmount >= 0) {
			int amount = Mathf.Max(currentItemAmount + adjustment, 0);
			amount = Mathf.Min(amount, totalItemAmount);
			if (!PartDatabase.Instance.IgnoreItemAmountAndAvailability) {
				if (currentItemAmount == 0 && amount > 0) {
					MakeIconTransparent(false);
				} else if (currentItemAmount > 0 && amount == 0) {
					MakeIconTransparent(true);
				}
			}

			currentItemAmount = amount;
			itemCounter.SetCounter(currentItemAmount);
		}
	}

	/// <summary>
	/// The limit changes first so the stock clamp uses the new limit: limit 3, stock 1 and +2 give
	/// limit 5 and stock 3.
	/// </summary>
	public void AdjustTotalItemAmount(int adjustment)
	{
		totalItemAmount = Mathf.Max(totalItemAmount + adjustment, 0);
		AdjustItemAmount(adjustment);
	}

	public string PartName {
		get {
			return partName;
		}
	}

	public void HandleDestroyedPartEvent(string part)
	{
		if (partName == part) {
			AdjustItemAmount(+1);
		}
	}

	void OnDestroy() 
	{
		GameEventManager.onDestroyedPart -= HandleDestroyedPartEvent;
		TutorialEventManager.Instance.onPlacedTrackEvent -= HandleOnPlacedTrackTutorialEvent;
	}
}
