using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers itself with its part as a camera view, owns the HUD's lifetime while the part is
/// selected, and tracks the first/third person toggle.
/// </summary>
public class CameraView : PartComponent
{
	/// <summary>
	/// The HUD resource to play when this part is interacted with.
	/// </summary>
	public HUDResource hudResource;

	/// <summary>
	/// Check to display the first person camera.  If false, the part will only offer a first person view event.
	/// </summary>
	public bool supportsFirstPersonView = true;

	/// <summary>
	/// The first person camera parent.  This is the transform that is targeted when first person view is activated.  If empty, the part will take control of the camera transform.
	/// </summary>
	public Transform firstPersonCameraParent;

	/// <summary>
	/// The third person offset from this part.
	/// </summary>
	public Vector3 thirdPersonOffset = Vector3.zero;

	/// <summary>
	/// First person view can be panned by moving the device.
	/// </summary>
	public bool thirdPersonAllowPanning;

	/// <summary>
	/// The distance away from camera parent transform the first person camera starts.
	/// </summary>
	[Range(0.0f, 5.0f)]
	public float firstPersonDistance = 2.0f;

	/// <summary>
	/// The height the first person camera is lifted from the camera parent transform.
	/// </summary>
	[Range(0.0f, 5.0f)]
	public float firstPersonHeight = 2.0f;

	/// <summary>
	/// The field of view used when this part is first person.
	/// </summary>
	[Range(25.0f, 90.0f)]
	public float firstPersonFieldOfView = 25.0f;

	/// <summary>
	/// The camera pitch.
	/// </summary>
	[Range(-90.0f, 90.0f)]
	public float firstPersonPitch;

	//camera visability
	bool _isEnabled;

	// Properties
	/// <summary>
	/// Gets a value indicating whether this instance is third person mode.
	/// </summary>
	/// <value><c>true</c> if this instance is third person mode; otherwise, <c>false</c>.</value>
	public bool IsThirdPersonMode { get { return _isThirdPersonMode; } }

	/// <summary>
	/// Gets the first person helper.  This helper object is aligned with the first person rotation of this part.
	/// </summary>
	/// <value>The first person helper.</value>
	public Transform FirstPersonHelper { get { return _firstPersonHelper; } }

	/// <summary>
	/// Gets a value indicating whether this instance is enabled.
	/// </summary>
	/// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
	public bool IsEnabled { get { return _isEnabled; } }

	// Member Data
	private HUD _hud;
	private EventCameraView[] eventViews;
	private Transform _firstPersonHelper;

	// Functions
	/// <summary>
	/// Override of the init function
	/// </summary>
	public override void Init(Part initializer)
	{
		// Base initialization runs first because every later step reads part.
		base.Init(initializer);

		// Without first person support no helper is built, so FirstPersonHelper stays null.
		if (supportsFirstPersonView)
		{
			// if no first person view parent is selected, look at the part itself
			if (firstPersonCameraParent == null)
				firstPersonCameraParent = part.Transform;

			// create our first person view helper object
			_firstPersonHelper = new GameObject("FirstPersonHelper(CameraView)").transform;
			// Parent is set before the local values so position and rotation are relative to
			// firstPersonCameraParent.
			_firstPersonHelper.parent = firstPersonCameraParent;
			_firstPersonHelper.localPosition = Vector3.zero;
			_firstPersonHelper.localRotation = GetFirstPersonRotation();
			_firstPersonHelper.localScale = Vector3.zero;
		}

		// Only EventCameraView components on this same GameObject are found. Init must run before
		// HasEventView or StartEventView, which read this array.
		eventViews = part.GameObject.GetComponents<EventCameraView>();

		// tell the part that this can be used to view using the camera
		part.MakeCameraView(this);
	}

	private void Update()
	{
		// A hudResource of None leaves _hud null, so nothing is refreshed.
		if (_isEnabled && _hud != null)
			_hud.UpdateHUD();
	}

	/// <summary>
	/// Gets the third person camera position.
	/// </summary>
	/// <returns>The third person camera position.</returns>
	public Vector3 GetThirdPersonCameraPosition(Vector3 direction)
	{
		// Example: part at the origin, direction (0,0,1), distance 10 and offset (0,2,0) gives
		// (0,2,-10).
		float distance = part.IsVehicle ? CameraManager.Instance.vehicleZoomInDistance : CameraManager.Instance.zoomedInDistance;

		return part.Transform.position - direction * distance + thirdPersonOffset;
	}

	/// <summary>
	/// Gets the first person camera position.
	/// </summary>
	/// <returns>The first person camera position.</returns>
	public Vector3 GetFirstPersonCameraPosition()
	{
		// Behind and above the parent along the part's own axes. Example: part facing +z, distance
		// 2 and height 2 gives parent + (0,2,-2).
		return firstPersonCameraParent.position - part.Transform.forward * firstPersonDistance + part.Transform.up * firstPersonHeight;
	}

	/// <summary>
	/// Gets the first person rotation.
	/// </summary>
	/// <returns>The first person rotation.</returns>
	public Quaternion GetFirstPersonRotation()
	{
		// Yaw follows the part's forward with world up kept upright. The pitch turns about the
		// local x axis, so a positive pitch looks down.
		return Quaternion.LookRotation(part.Transform.forward, Vector3.up) * Quaternion.Euler(firstPersonPitch, 0.0f, 0.0f);
	}

	//switch between first and third person views when someone clicks teh button with in the hud
	private bool _isThirdPersonMode = true;

	private void SwapBetweenThirdAndFirstPersonMode()
	{
		// The mode flips before the events fire, so listeners see the new mode.
		_isThirdPersonMode = !_isThirdPersonMode;

		if (_isThirdPersonMode)
		{
			_onThirdPersonCameraView.Invoke(part);
		}
		else
		{
			_onFirstPersonCameraView.Invoke(part);
		}

		// The mover gets no mode, so _isThirdPersonMode only stays in step if every toggle passes
		// through here. SetEnabled(true) resets it to third person.
		CameraManager.PlayCameraMover.ToggleFirstAndThirdPersonView();

		//analytic tracking
		IxrinixAnalytics.PressedFirstPersonCameraButton();
	}

	/// <summary>
	/// Activates the HUD.
	/// </summary>
	public void ActivateHUD()
	{
		// With no HUD resource the part is still enabled below.
		if (hudResource != HUDResource.None)
		{
			_hud = HUD.Create(hudResource);
			part.HUDComponent.AttachHUD(_hud);

			if (supportsFirstPersonView)
			{
				// The listener is added and removed under the same condition so the pair stays
				// balanced.
				_hud.cameraButton.onClick.AddListener(SwapBetweenThirdAndFirstPersonMode);
			}
			//tween the hud call
			StartCoroutine(ActivateHudRoutine());
		}
		else
		{
			Debug.Log("No HUD resource", this);
		}

		//enable the HUD
		SetEnabled(true);
	}

	/// <summary>
	/// Deactivates the HUD
	/// </summary>
	public void DeactivateHUD()
	{
		//reset rotation so we don't get weird flipping stuff
		if (supportsFirstPersonView && FirstPersonHelper != null)
			FirstPersonHelper.localRotation = Quaternion.identity;

		// The _hud check makes a second deactivation skip HUD teardown.
		if (hudResource != HUDResource.None && _hud != null)
		{
			_hud.SetVisable(false);
			part.HUDComponent.DetachHUD();

			if (supportsFirstPersonView)
			{
				_hud.cameraButton.onClick.RemoveListener(SwapBetweenThirdAndFirstPersonMode);
			}

			// Hidden and detached now but destroyed a second later, so handlers of the deselect
			// event thrown from SetEnabled can still reach it.
			StartCoroutine(DestroyHUDRoutine(_hud.gameObject));

			// Clearing _hud stops Update refreshes and makes a pending ActivateHudRoutine skip
			// showing it.
			_hud = null;
		}

		//disable the HUD
		SetEnabled(false);
	}

	/// <summary>
	/// Immediately deactivates the HUD.
	/// </summary>
	public void InstantDeactivateHUD()
	{
		//reset rotation so we don't get weird flipping stuff
		if (supportsFirstPersonView && FirstPersonHelper != null)
			FirstPersonHelper.localRotation = Quaternion.identity;

		if (hudResource != HUDResource.None && _hud != null)
		{
			if (supportsFirstPersonView)
			{
				_hud.cameraButton.onClick.RemoveListener(SwapBetweenThirdAndFirstPersonMode);
			}

			// No delay here: the HUD is gone at the end of this frame.
			GameObject.Destroy( _hud.gameObject);
			_hud = null;
		}

		//disable the HUD
		SetEnabled(false);
	}

	/// <summary>
	/// Gets the HUD attached to this object.
	/// </summary>
	/// <value>The hud.</value>
	public HUD Hud { get { return _hud; } }

	//show the hud after a short delay
	private System.Collections.IEnumerator ActivateHudRoutine()
	{
		yield return new WaitForSeconds(0.3f);

		// DeactivateHUD within the 0.3 s clears _hud, and this check stops a detached HUD from
		// being shown.
		if (_hud != null)
		{
			_hud.SetVisable(true);
		}
	}

	private System.Collections.IEnumerator DestroyHUDRoutine(GameObject toDestroy)
	{
		//following events will want to access the HUd when we lauch these events
		yield return new WaitForSeconds(1.0f);

		GameObject.Destroy(toDestroy);
	}

	/// <summary>
	/// Sets this object to be viewable
	/// </summary>
	/// <param name="isEnabled">If set to <c>true</c> this object has exclusive view of the world.</param>
	public void SetEnabled(bool isEnabled)
	{
		//event
		if (isEnabled)
			GameEventManager.ThrowSelectedPartDuringPlayEvent(part);
		else
			GameEventManager.ThrowDeselectedPartDuringPlayEvent(part);

		//alert the vehicle that it is activated
		if (part.IsVehicle)
		{
			part.Vehicle.SetPlayerInControl(isEnabled);
		}

		//alert the station cabinet that this station is activted
		if (part.IsStation)
		{
			part.Station.SetPlayerInControl(isEnabled);
		}

		// The events and the vehicle/station calls above run before this, so their handlers still
		// read the old IsEnabled.
		_isEnabled = isEnabled;

		//reset the camera to third perwhen when this part is enabled from not being enabled
		if (isEnabled)
			_isThirdPersonMode = true;
	}

	/**** Additional Functions ****/
	/// <summary>
	/// Determines whether this instance is part facing camera the specified parameters.
	/// </summary>
	/// <returns><c>true</c> if this instance is part facing camera the specified camera; otherwise, <c>false</c>.</returns>
	public bool IsPartFacingCamera()
	{
		// Angle to world forward, from 0 to 180 degrees. Example: 30 and 160 count as facing, 90
		// does not.
		float angle = Vector3.Angle(part.Transform.forward, Vector3.forward);

		return angle > 145.0f || angle < 45.0f;
	}

	/// <summary>
	/// Determines if the target part has the event view.
	/// </summary>
	/// <returns><c>true</c>, if event view was hased, <c>false</c> otherwise.</returns>
	/// <param name="eventView">Event view.</param>
	public bool HasEventView(EventCameraView eventView)
	{
		// Matched by reference.
		for (int i = 0; i < eventViews.Length; i++)
		{
			if (eventView == eventViews[i])
				return true;
		}

		return false;
	}

	/// <summary>
	/// Starts an event view by name.  It cycles through all the views and sees if one matches in viewName and activates that one
	/// </summary>
	/// <param name="viewName">Event to start name.</param>
	public void StartEventView(string viewName)
	{
		// The first view whose cameraPosition name matches wins. If nothing matches, only a
		// warning is logged.
		for (int i = 0; i < eventViews.Length; i++)
		{
			if (eventViews[i].GetViewName() == viewName)
			{
				eventViews[i].StartEventView();
				return;
			}
		}

		Debug.LogWarning(part.GameObject.name + ": Tried to start event view " + viewName + ", but it didn't exist.");
	}

	//first person event
	[System.Serializable]
	public class FirstPersonViewEvent : UnityEngine.Events.UnityEvent<Part> { }

	//third person event
	[System.Serializable]
	public class ThirdPersonCameraEvent : UnityEngine.Events.UnityEvent<Part> { }

	/// <summary>
	/// One of these fires on each toggle with the part, before the camera mover is toggled.
	/// </summary>
	public FirstPersonViewEvent _onFirstPersonCameraView;
	public ThirdPersonCameraEvent _onThirdPersonCameraView;
}
