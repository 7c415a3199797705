using UnityEngine;

/// <summary>The station part's HUD component: it hands StationHUD the station's docking spot.</summary>
public class Station : PartComponent, IHUDComponent
{
    private StationHUD _attachedHUD;

    public override void Init(Part initializer)
    {
        base.Init(initializer);
        part.MakeStation(this);
        part.MakeHUDComponent(this);
    }

    public void AttachHUD(HUD hud)
    {
        _attachedHUD = hud as StationHUD;
        _attachedHUD.SetVehicleDockingSpot(part.VehicleDockingSpot);
        _attachedHUD.Activate(part);
    }

    public void DetachHUD()
    {
        _attachedHUD.Deactivate(part);
        _attachedHUD = null;
    }

    // CameraView tells the station when its view opens or closes; the waiting at a watched station is PathingDockingHelper's.
    public void SetPlayerInControl(bool inControl)
    {
    }
}
