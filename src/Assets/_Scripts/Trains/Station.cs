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

    /// <summary>While the player looks after the station, the train docked at it waits for the Go button.</summary>
    public void SetPlayerInControl(bool inControl)
    {
        MotorizedVehicle docked = part.VehicleDockingSpot.DockedVehicle;
        if (docked != null)
        {
            docked.SetPlayerInControl(inControl);
        }
    }
}
