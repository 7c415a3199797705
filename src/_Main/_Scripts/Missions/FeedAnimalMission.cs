using UnityEngine;

/// <summary>Feed an animal with hay: while there is hay in the world, a hungry animal asks for it, and is very happy when fed.</summary>
public class FeedAnimalMission : Mission
{
    public override bool PreconditionsExist()
    {
        return MissionManager.HayInWorld();
    }

    public override bool CanBeAssignedTo(Part part)
    {
        return part.IsAnimal;
    }

    public override void AssignTo(Part part)
    {
        base.AssignTo(part);
        GameEventManager.onFedAnimal += HandleFedAnimal;
        isListening = true;
    }

    private void HandleFedAnimal(Part animal)
    {
        if (animal == missionTarget)
        {
            OnDestroy();
            missionTarget.Character.ExpressJoy(true, true);
            OnMissionComplete();
        }
    }

    public override void ShowMissionBubble(bool show)
    {
        ShowMissionBubble(show, "Hay", 1f);
    }

    public override void OnDestroy()
    {
        if (isListening)
        {
            GameEventManager.onFedAnimal -= HandleFedAnimal;
            isListening = false;
        }
    }
}
