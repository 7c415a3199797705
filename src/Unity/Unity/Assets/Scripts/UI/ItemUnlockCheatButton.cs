/*
 * A hidden button that is unlocked by three clicks within about a second, then toggles the
 * database's ignore-amount-and-availability flag and locks itself again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ItemUnlockCheatButton : MonoBehaviour 
{
	private Button button;
	private Text text;

	private int nrofClicks;
	private bool buttonIsLocked = true;
	private Coroutine unlockButtonRoutine;

	void Start () 
	{
		button = gameObject.GetComponent<Button>();
		text = gameObject.GetComponentInChildren<Text>();
		button.onClick.AddListener(OnClick);
	}

	public void OnClick()
	{
		if (buttonIsLocked) {
			if (unlockButtonRoutine == null) {
				unlockButtonRoutine = StartCoroutine(UnlockButtonRoutine());
			} else {
				nrofClicks += 1;
			}
		} else {
			bool toggle = PartDatabase.Instance.IgnoreItemAmountAndAvailability;
			PartDatabase.Instance.IgnoreItemAmountAndAvailability = !toggle;
			LockButton();

			Debug.Log("Ignore item amount and availability: " + PartDatabase.Instance.IgnoreItemAmountAndAvailability);
		}
	}

	/// <summary>
	/// The first click starts this routine with the count at 1, and further clicks raise it. It
	/// polls each frame until the count reaches 3 or a second has passed, and unlocks only if the
	/// count is exactly 3 at that point.
	/// </summary>
	private IEnumerator UnlockButtonRoutine()
	{
		nrofClicks = 1;
		float elapsedTime = 0f;
		while (nrofClicks < 3 && elapsedTime < 1f) {
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		if (nrofClicks == 3) {
			UnlockButton();
		}

		unlockButtonRoutine = null;
	}

	private void LockButton()
	{
		// Locking makes the image fully transparent and clears the label.
		button.image.color = new Color(1f, 1f, 1f, 0f);
		text.text = string.Empty;
		buttonIsLocked = true;
	}

	private void UnlockButton()
	{
		button.image.color = new Color(1f, 1f, 1f);
		if (PartDatabase.Instance.IgnoreItemAmountAndAvailability) {
			text.text = "Turn OFF All Items Unlocked";
		} else {
			text.text = "Set All Items Unlocked";
		}
		buttonIsLocked = false;
	}
}
