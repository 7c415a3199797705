/*
 * Wraps a spawned slot-indicator arrow that can be anchored above a transform and shown or hidden
 * through its animator.
 */
using UnityEngine;

public class FreeSlotIndicator : MonoBehaviour
{
	public Animator animator;

	private Transform mTransform;

	public static FreeSlotIndicator Create() {
		// Loads the prefab from Resources and caches its transform, which AnchorTo needs.
		// Instances should therefore come from this method.
		GameObject obj = (GameObject)Instantiate(Resources.Load("GUI/CharacterSlotIndicator"));

		FreeSlotIndicator free = obj.GetComponent<FreeSlotIndicator>();
		free.mTransform = obj.transform;
		return free;
	}

	public void AnchorTo(Transform parent, float yOffset) {
		mTransform.parent = parent;
		// Places the indicator straight above the parent's origin, with no rotation relative to
		// it.
		mTransform.localPosition = Vector3.up * yOffset;
		mTransform.localRotation = Quaternion.identity;
	}

	public void Show(bool show) {
		animator.SetBool("ArrowVisible", show);
	}
}
