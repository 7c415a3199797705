/*
 * Runs a single gift-opening sequence. GiveGift spawns the prefab, fills in the icon and reward,
 * and raises the tutorial gift-appear event. Animation or UI callbacks then call OnOpenedGift and
 * OnClickedItem. Ending the ceremony passes the reward to whichever parts menu owns its category,
 * unless a tutorial is running, and destroys the gift one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gift : MonoBehaviour {

	public Canvas bgCanvas;
	public Canvas fgCanvas;
	public Transform itemPos;
	public Image itemImage;
	public Text itemAmountText;
	public Animator animator;
	public GameObject amountBg;

	PartData partData;
	int amount;


	/// <summary>
	/// The amount text and its background start hidden, and nothing in this class turns them back
	/// on.
	/// </summary>
	public static void GiveGift(Sprite itemIcon, int amount, PartData data) {
		GameObject gift = (GameObject)Instantiate(Resources.Load("GUI/GiftOpening"));
		Gift giftScript = gift.GetComponent<Gift>();
		giftScript.bgCanvas.worldCamera = Camera.main;
		giftScript.fgCanvas.worldCamera = Camera.main;
		giftScript.partData = data;
		giftScript.amount = amount;
		giftScript.itemAmountText.gameObject.SetActive(false);
		giftScript.amountBg.SetActive(false);
		giftScript.itemImage.sprite = itemIcon;
		giftScript.itemImage.SetNativeSize();
		TutorialEventManager.ThrowGiftAppearEvent();


	}

	public void OnOpenedGift() {
		TutorialEventManager.ThrowGiftOpenEvent();
	}

	public void OnClickedItem() {
		itemAmountText.gameObject.SetActive(false);
		amountBg.SetActive(false);
		animator.SetTrigger("ItemClose");
		OnGiftCeremonyEnd();
	}

	public void OnGiftCeremonyEnd() {
		if(! Tutorial.TutorialInProgress) {
			BuildGUI partsMenu = null;
			// The build menu is checked first, so a category present in both menus goes to the
			// build menu. A category in neither menu shows no reward.
			if(GameController.BuildModePartsMenu.HasPartCategory(partData.partCategory)) {
				partsMenu = GameController.BuildModePartsMenu;
			} else if(GameController.TrainStallPartsMenu.HasPartCategory(partData.partCategory)) {
				partsMenu = GameController.TrainStallPartsMenu;
			}
			
			if(partsMenu != null) {
				partsMenu.OpenAndShowReward(partData, amount);
			}
		}
		// The destroy is scheduled through Invoke by method name, so renaming SelfDestruct would
		// silently stop the gift from being destroyed.
		Invoke("SelfDestruct", 1.0f);
	}

	public void SelfDestruct() {
		Debug.Log("Gift self destruct!");
		if(Tutorial.TutorialInProgress) {
			TutorialEventManager.ThrowReceivedDiplomaEvent();
		}
		Destroy(gameObject);
	} 
}
