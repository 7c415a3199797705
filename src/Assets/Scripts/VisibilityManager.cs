using UnityEngine;
using System.Collections;

/// <summary>
/// Detects what objects are currently visible to the User.  Uses OverlapSphere from the Play Camera
/// to determine what is in the area enclosed by the sphere
/// </summary>
public class VisibilityManager : MonoBehaviour
{
	Camera _playCamera;

	Collider[] visibleObjects = null;

	void Start()
	{
		_playCamera = CameraManager.GetCameraMatchingCameraType(CameraType.PlayModeCamera);

		StartCoroutine(VisibilityRoutine());
	}

	private IEnumerator VisibilityRoutine()
	{
		// Runs until this component is disabled or destroyed, at most once per 0.3 s plus a fixed
		// step.
		while (true)
		{
			//used in where we generate the obvject
			yield return new WaitForFixedUpdate();

			//only check during play mode
			if (GameController.CurrentGameState == GameState.PlayMode)
			{
				//turn off all parts we will be colliding
				if (visibleObjects != null && visibleObjects.Length > 0)
				{
					// Previous results are cleared first so parts that left the sphere lose focus.
					// Parts still inside go false and back to true within the same pass.
					SetFocused(false);
				}

				//generate the place in the middle of the place camera we will be placing out overlap sphere
				Vector3 playCameraCenter = new Vector3(_playCamera.pixelWidth * 0.5f, _playCamera.pixelHeight * 0.5f, _playCamera.nearClipPlane);

				//place it on the world grid
				Vector3 centerAsGridPosition = WorldGrid.GetWorldPositionOnGridPlane(_playCamera, playCameraCenter);

				//only searc for parts, not the other stuff
				visibleObjects = Physics.OverlapSphere(centerAsGridPosition, 6.0f, Layers.allPartsMask, QueryTriggerInteraction.Collide);

				//turn on all the objects
				SetFocused(true);
			}

			//need a loop
			yield return new WaitForSeconds(0.3f);
		}
	}

	private void SetFocused(bool isFocused)
	{
		Part outerPart = null;

		for (int i = 0; i < visibleObjects.Length; i++)
		{
			outerPart = (visibleObjects[i]).Part();

			// Colliders with no part are skipped.
			if (outerPart != null)
			{
				outerPart.IsInFocus = isFocused;
			}
		}
	}
}
