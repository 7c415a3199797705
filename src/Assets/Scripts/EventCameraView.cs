using UnityEngine;

/// <summary>
/// CameraEvents are designed to be triggered by animations.  When the CameraEvent is called, it will override control of the
/// PlayCamera and activate the CameraView object and place the view name.  By registering a listener on the CameraView and looking
/// for the viewName this CameraView object can make a CamerView do anytyhing it needs to do.
/// 
/// For example, initial load of initial load world. Showcasting land-specific events, animations that go of into the world view, and as fancy camera transitions.
/// </summary>
public class EventCameraView : PartComponent
{
	// Fields

	/// <summary>
	/// The position the play camera will take when the event camera view starts
	/// </summary>
	public Transform cameraPosition;

	/// <summary>
	/// Returns to world view when the event is over, if false it will continue as a first person view
	/// </summary>
	public bool returnsToWorldView = true;

	/// <summary>
	/// The Field of View while that view is active
	/// </summary>
	[Range(25.0f, 90.0f)]
	public float FOV = 25.0f;

	/// <summary>
	/// How long the event will last before it returns to world view or FPV, does not work with WRV
	/// </summary>
	[Range(1.0f, 10.0f)]
	public float duration = 3.0f;

	// Functions

	/// <summary>
	/// Get the position of that events camera position
	/// </summary>
	/// <returns>The view position.</returns>
	public Vector3 GetCameraPosition()
	{
		if (cameraPosition != null)
			return cameraPosition.position;

		// Without a cameraPosition, position falls back to Vector3.one and rotation to identity.
		return Vector3.one;
	}

	/// <summary>
	/// Gets the Rotation of place it was orriented as
	/// </summary>
	/// <returns>The rotattion.</returns>
	public Quaternion GetCameraRotation()
	{
		if (cameraPosition != null)
			return cameraPosition.rotation;

		return Quaternion.identity;
	}

	/// <summary>
	/// Gets the name of the view
	/// </summary>
	/// <returns>The view name.</returns>
	public string GetViewName()
	{
		// Requires cameraPosition to be assigned. StartEventView on CameraView matches against
		// this name.
		return cameraPosition.name;
	}

	/// <summary>
	/// Start this EventCameraView.  This will take control of the camera.  Use it to trigger first person view on demand.
	/// </summary>
	public void StartEventView()
	{
		// The timer only starts when the camera manager accepted this view.
		bool result = CameraManager.SetPlayCameraEventView(this);

		if (result)
			StartCoroutine(WaitAndEndEventView());
	}

	/// <summary>
	/// Will call the event camera view after a set period of time (seconds)
	/// </summary>
	/// <returns>The and end event view.</returns>
	private System.Collections.IEnumerator WaitAndEndEventView()
	{
		float elapsedTime = 0.0f;

		//check if we are still the current event view and if the elapsedTime is greater then our duration
		while (elapsedTime < duration && CameraManager.PlayCameraMover.CurrentEventView == this)
		{
			yield return null;

			// Time.deltaTime is scaled, so a time scale of 0 stalls the countdown.
			elapsedTime += Time.deltaTime;
		}

		EndEventView();
	}

	/// <summary>
	/// Stops the event view.  Can be called externally to stop the view at a first person places (like on button trigger)
	/// </summary>
	public void EndEventView()
	{
		// This check keeps a replaced view from ending the newer view that took over from it.
		if (CameraManager.PlayCameraMover.CurrentEventView == this)
		{
			CameraManager.PlayCameraMover.EndCurrentEventCameraView();
		}
	}
}
