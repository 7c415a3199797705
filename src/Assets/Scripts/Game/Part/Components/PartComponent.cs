using UnityEngine;

/// <summary>A behaviour of a part; the part calls Init on each of its components and collects their state data.</summary>
public abstract class PartComponent : MonoBehaviour
{
    protected Part part;

    public Part Part
    {
        get { return part; }
    }

    public virtual void Init(Part initializer)
    {
        part = initializer;
    }

    public virtual void AddStateData(PartStateData partStateData, LevelData levelData)
    {
    }

    public virtual void ApplyStateData(PartStateData partStateData, LevelData levelData)
    {
    }
}
