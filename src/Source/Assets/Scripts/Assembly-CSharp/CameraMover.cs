using System;
using UnityEngine;

/// <summary>
/// The play-mode camera: it looks at a focus point on the grid, zooms to a tapped part's CameraView (and its HUD),
/// swaps first and third person and plays event views.
/// </summary>
public class CameraMover : MonoBehaviour
{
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
        throw new NotImplementedException("CameraMover: issue 4");
    }

    public void ActivateCamera()
    {
        throw new NotImplementedException("CameraMover: issue 5");
    }

    public void DeactivateCamera()
    {
        throw new NotImplementedException("CameraMover: issue 4");
    }

    public void AdjustCameraFocusPoint(Vector3 focusPoint)
    {
        throw new NotImplementedException("CameraMover: issue 5");
    }

    public Vector3 GetCurrentFocusPointOnGrid()
    {
        throw new NotImplementedException("CameraMover: issue 5");
    }

    public void ResetCameraView()
    {
        throw new NotImplementedException("CameraMover: issue 5");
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
