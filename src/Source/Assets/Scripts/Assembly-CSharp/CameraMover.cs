/*
 * Moves the play camera between three kinds of view: the world view (a stored position and
 * rotation looking at a grid focus point), a part's CameraView in third or first person, and a
 * temporary event view. The public methods only choose the current view and state and raise
 * GameEventManager events. LateUpdate then places the camera each frame from whichever view wins.
 * Init must run before the rest, since it takes the Camera and measures the world view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The play-mode camera. In the world view it looks at a focus point on the grid; a tapped part's CameraView draws it
/// in behind the part (third person) or onto it (first person) with the part's HUD; event views take it for a while.
/// A tap that hits no part goes back to the world view.
/// </summary>
public class CameraMover : MonoBehaviour, IPointerClickHandler
{
    private Camera playCamera;
    /// <summary>
    /// The distance along the view direction from the camera's starting position to the grid plane;
    /// it is measured once in Init and kept when the focus point moves.
    /// </summary>
    private float distanceToFocusPoint;
    private Vector3 worldViewPosition;
    private Quaternion worldViewRotation;
    private float worldFieldOfView;
    private CameraState cameraState = CameraState.World;
    private CameraView currentView;
    private EventCameraView currentEventView;

    public CameraState CurrentCameraState
    {
        get { return cameraState; }
    }

    public CameraView CurrentView
    {
        get { return currentView; }
    }

    public EventCameraView CurrentEventView
    {
        get { return currentEventView; }
    }

    public bool IsZoomedIn
    {
        get { return currentView != null; }
    }

    public void Init()
    {
        playCamera = GetComponent<Camera>();
        worldViewRotation = transform.rotation;
        worldFieldOfView = playCamera.fieldOfView;
        Ray view = new Ray(transform.position, transform.forward);
        WorldGrid.GridPlane.Raycast(view, out distanceToFocusPoint);
        worldViewPosition = transform.position;
    }

    public void ActivateCamera()
    {
        playCamera.enabled = true;
    }

    public void DeactivateCamera()
    {
        playCamera.enabled = false;
    }

    public void AdjustCameraFocusPoint(Vector3 focusPoint)
    {
        // Backs off from the focus point against the view direction. With distanceToFocusPoint 10
        // and a view straight down, focus (5, 0, 5) gives a position of (5, 10, 5). Outside the
        // world view only the stored position changes, and ResetCameraView applies it later.
        worldViewPosition = focusPoint - (worldViewRotation * Vector3.forward) * distanceToFocusPoint;
        if (cameraState == CameraState.World)
        {
            transform.position = worldViewPosition;
        }
    }

    public Vector3 GetCurrentFocusPointOnGrid()
    {
        // Works as the inverse of AdjustCameraFocusPoint. It casts from the stored world position
        // rather than the camera's current one, so it still gives the world focus while zoomed in.
        Ray view = new Ray(worldViewPosition, worldViewRotation * Vector3.forward);
        float distance;
        WorldGrid.GridPlane.Raycast(view, out distance);
        return view.GetPoint(distance);
    }

    /// <summary>Back to the world view: the view's HUD closes.</summary>
    public void ResetCameraView()
    {
        currentEventView = null;
        CameraView oldView = currentView;
        if (oldView != null)
        {
            // Cleared before the HUD closes and before the events are thrown, so any handler
            // reading CurrentView already sees no view.
            currentView = null;
            oldView.DeactivateHUD();
            GameEventManager.ThrowSetNewCameraViewEvent(null, oldView);
            GameEventManager.ThrowZoomedPlayCameraEvent(false);
        }
        SetState(CameraState.World);
        transform.position = worldViewPosition;
        transform.rotation = worldViewRotation;
        playCamera.fieldOfView = worldFieldOfView;
    }

    /// <summary>Zooms to a part's view (its HUD opens when asked); the HUD of the view before closes.</summary>
    public bool SetCameraView(CameraView view, bool activateHUD)
    {
        if (view == null || view == currentView)
        {
            return false;
        }
        CameraView oldView = currentView;
        if (oldView != null)
        {
            oldView.DeactivateHUD();
        }
        currentView = view;
        currentEventView = null;
        if (activateHUD)
        {
            view.ActivateHUD();
        }
        GameEventManager.ThrowSetNewCameraViewEvent(view, oldView);
        // The zoom event is thrown only when coming from the world view; going from one part's
        // view to another only changes the view.
        if (oldView == null)
        {
            GameEventManager.ThrowZoomedPlayCameraEvent(true);
        }
        SetState(CameraState.Third);
        return true;
    }

    public bool SetEventCameraView(EventCameraView view)
    {
        if (view == null)
        {
            return false;
        }
        // currentView is kept, so ending the event view can return to the part's view.
        currentEventView = view;
        SetState(CameraState.EventView);
        return true;
    }

    public void EndCurrentEventCameraView()
    {
        EventCameraView view = currentEventView;
        currentEventView = null;
        if (view != null && view.returnsToWorldView)
        {
            ResetCameraView();
        }
        else
        {
            // Without a return to the world view, the state follows what is left: no part view
            // gives World; otherwise the view's IsThirdPersonMode picks Third or First.
            SetState(currentView == null ? CameraState.World : currentView.IsThirdPersonMode ? CameraState.Third : CameraState.First);
        }
    }

    public void ToggleFirstAndThirdPersonView()
    {
        if (currentView != null)
        {
            SetState(currentView.IsThirdPersonMode ? CameraState.Third : CameraState.First);
        }
    }

    private void SetState(CameraState newState)
    {
        CameraState oldState = cameraState;
        cameraState = newState;
        if (oldState != newState)
        {
            GameEventManager.ThrowSwitchedPlayCameraStateEvent(oldState, newState);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameController.InPlayMode && currentView != null)
        {
            ResetCameraView();
        }
    }

    void LateUpdate()
    {
        // Event views win over part views. In the world view nothing is moved here, and the camera
        // stays where it was last put.
        if (currentEventView != null)
        {
            transform.position = currentEventView.GetCameraPosition();
            transform.rotation = currentEventView.GetCameraRotation();
            playCamera.fieldOfView = currentEventView.FOV;
        }
        else if (currentView != null && cameraState == CameraState.First)
        {
            transform.position = currentView.GetFirstPersonCameraPosition();
            transform.rotation = currentView.FirstPersonHelper != null ? currentView.FirstPersonHelper.rotation : currentView.GetFirstPersonRotation();
            playCamera.fieldOfView = currentView.firstPersonFieldOfView;
        }
        else if (currentView != null)
        {
            transform.rotation = worldViewRotation;
            // Third person keeps the world view's rotation and lets the view place the camera
            // along that forward direction.
            transform.position = currentView.GetThirdPersonCameraPosition(transform.forward);
            playCamera.fieldOfView = worldFieldOfView;
        }
    }
}
