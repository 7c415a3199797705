using System;
using UnityEngine;

/// <summary>
/// The play-mode camera: it looks at a focus point on the grid from its own angle and distance, zooms to a tapped part's
/// CameraView (and its HUD), swaps first and third person and plays event views.
/// </summary>
public class CameraMover : MonoBehaviour
{
    private Camera playCamera;
    private float distanceToFocusPoint;

    public CameraState CurrentCameraState
    {
        get { throw new NotImplementedException("CameraMover: issue 6"); }
    }

    public CameraView CurrentView
    {
        get { throw new NotImplementedException("CameraMover: issue 6"); }
    }

    public EventCameraView CurrentEventView
    {
        get { throw new NotImplementedException("CameraMover: issue 6"); }
    }

    public bool IsZoomedIn
    {
        get { throw new NotImplementedException("CameraMover: issue 6"); }
    }

    public void Init()
    {
        playCamera = GetComponent<Camera>();
        Ray view = new Ray(transform.position, transform.forward);
        WorldGrid.GridPlane.Raycast(view, out distanceToFocusPoint);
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
        transform.position = focusPoint - transform.forward * distanceToFocusPoint;
    }

    public Vector3 GetCurrentFocusPointOnGrid()
    {
        Ray view = new Ray(transform.position, transform.forward);
        float distance;
        WorldGrid.GridPlane.Raycast(view, out distance);
        return view.GetPoint(distance);
    }

    public void ResetCameraView()
    {
    }

    public bool SetCameraView(CameraView view, bool activateHUD)
    {
        throw new NotImplementedException("CameraMover: issue 6");
    }

    public bool SetEventCameraView(EventCameraView view)
    {
        throw new NotImplementedException("CameraMover: issue 6");
    }

    public void EndCurrentEventCameraView()
    {
        throw new NotImplementedException("CameraMover: issue 6");
    }

    public void ToggleFirstAndThirdPersonView()
    {
        throw new NotImplementedException("CameraMover: issue 6");
    }
}
