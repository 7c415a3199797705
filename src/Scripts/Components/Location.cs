/*
 * Registers the part as a mission location with MissionManager until destroyed and tests distances
 * to other parts.
 */
using UnityEngine;

public class Location : PartComponent
{
    public override void Init(Part initializer)
    {
        base.Init(initializer);
        part.MakeLocation(this);
        MissionManager.RegisterLocation(part);
    }

    public bool IsNear(Part otherPart)
    {
        // Squared distance is compared with 10, so near means within about 3.16 units.
        float maxDistance = 10.0f;
        float sqrDistance = (part.Transform.position - otherPart.Transform.position).sqrMagnitude;
        if (sqrDistance <= maxDistance)
        {
            return true;
        }
        return false;
    }

    public bool IsFarFrom(Part otherPart)
    {
        // Far means beyond about 8.94 units (√80); between the two limits a part is neither near
        // nor far.
        float sqrMinDistance = 80;
        float sqrDistance = (part.Transform.position - otherPart.Transform.position).sqrMagnitude;
        if (sqrDistance > sqrMinDistance)
        {
            return true;
        }
        return false;
    }
    void OnDestroy()
    {
        MissionManager.UnregisterLocation(part);
    }
}
