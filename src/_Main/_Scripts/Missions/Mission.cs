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

    protected void OnMissionComplete()
    {
        throw new System.NotImplementedException("Mission.OnMissionComplete: issue 8");
    }

    public virtual void ShowMissionBubble(bool show)
    {
    }

    public virtual void OnDestroy()
    {
    }
}
