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
        if (bubble == null && show)
        {
            bubble = MissionBubble.Create(missionTarget.Transform.position + Vector3.up);
            bubble.transform.parent = missionTarget.Transform;
            bubble.SetContent((GameObject)Object.Instantiate(Resources.Load("GUI/SpeachBubble/BubbleContent/BubbleContentHay")));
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
            GameEventManager.onFedAnimal -= HandleFedAnimal;
            isListening = false;
        }
    }
}
