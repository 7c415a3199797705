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
        if (bubble == null && show)
        {
            bubble = MissionBubble.Create(missionTarget.Transform.position + Vector3.up * 3f);
            bubble.transform.parent = missionTarget.Transform;
            bubble.SetContent((GameObject)Object.Instantiate(Resources.Load("GUI/SpeachBubble/BubbleContent/BubbleContent" + targetCargoName)));
        }
        else if (bubble != null)
        {
            bubble.Show(show);
        }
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
