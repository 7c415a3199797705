/*
 * A mission whose target, a non-vehicle cargo container with a free slot, must receive a randomly
 * picked cargo, matched by name. It listens to GameEventManager.onAddedCargoToSlot from AssignTo
 * until the cargo arrives or OnDestroy runs.
 */
using UnityEngine;

/// <summary>Load a named cargo into the target's own slots (a crane's ground or a monkey's hands); done when it arrives there.</summary>
public class LoadCargoMission : Mission
{
    public string targetCargoName;

    public override bool PreconditionsExist()
    {
        return MissionManager.CargoInWorld().Count > 0;
    }

    public override bool CanBeAssignedTo(Part part)
    {
        if (!part.IsCargoContainer || part.IsVehicle || !part.CargoContainer.HasFreeSlot())
        {
            return false;
        }
        // The cargo is chosen here rather than in AssignTo. MissionManager.GiveMissions checks
        // PreconditionsExist first, so the list is not empty. Random.Range excludes its upper
        // bound, so 3 cargo give an index from 0 to 2.
        targetCargoName = MissionManager.CargoInWorld()[Random.Range(0, MissionManager.CargoInWorld().Count)].name;
        return true;
    }

    public override void AssignTo(Part part)
    {
        base.AssignTo(part);
        GameEventManager.onAddedCargoToSlot += HandleAddedCargoToSlot;
        isListening = true;
    }

    private void HandleAddedCargoToSlot(Part cargo, CargoContainer container, int slotIndex)
    {
        if (container.Part == missionTarget && cargo.name == targetCargoName)
        {
            OnDestroy();
            JoyEffect.StartJoyEffect(missionTarget.Transform, JoyEffect.Type.special);
            OnMissionComplete();
        }
    }

    public override void ShowMissionBubble(bool show)
    {
        ShowMissionBubble(show, targetCargoName, 3f);
    }

    public override void OnDestroy()
    {
        if (isListening)
        {
            GameEventManager.onAddedCargoToSlot -= HandleAddedCargoToSlot;
            isListening = false;
        }
    }
}
