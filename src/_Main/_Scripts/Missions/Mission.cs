using UnityEngine;

/// <summary>A small task given to a part by MissionManager; completing it gives special stars.</summary>
public abstract class Mission
{
    protected Part missionTarget;
    protected bool isListening;
    protected MissionBubble bubble;

    public virtual bool PreconditionsExist()
    {
        return true;
    }

    public virtual bool CanBeAssignedTo(Part part)
    {
        return true;
    }

    public virtual void AssignTo(Part part)
    {
        missionTarget = part;
    }

    protected virtual bool CanBeCompleted()
    {
        return true;
    }

    /// <summary>The mission is done: its bubble goes, the target is free for the next one and the event is thrown.</summary>
    protected void OnMissionComplete()
    {
        if (bubble != null)
        {
            bubble.CloseAndDestroy();
            bubble = null;
        }
        missionTarget.Mission = null;
        OnDestroy();
        GameEventManager.ThrowMissionCompleteEvent(this);
        MissionManager.AddPartToMissionTargetQueue(missionTarget);
    }

    public virtual void ShowMissionBubble(bool show)
    {
    }

    // The bubble over the target (made the first time it shows) with the bubble content of that name in it.
    protected void ShowMissionBubble(bool show, string content, float height)
    {
        if (bubble == null && show)
        {
            bubble = MissionBubble.Create(missionTarget.Transform.position + Vector3.up * height);
            bubble.transform.parent = missionTarget.Transform;
            bubble.SetContent((GameObject)Object.Instantiate(Resources.Load("GUI/SpeachBubble/BubbleContent/BubbleContent" + content)));
        }
        else if (bubble != null)
        {
            bubble.Show(show);
        }
    }

    public virtual void OnDestroy()
    {
    }
}
