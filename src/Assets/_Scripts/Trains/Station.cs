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

    /// <summary>Whether the player looks after the station (its view and HUD are open); a train docked at a watched station waits for Go.</summary>
    public bool IsPlayerInControl { get; private set; }

    public void SetPlayerInControl(bool inControl)
    {
        IsPlayerInControl = inControl;
    }
}
