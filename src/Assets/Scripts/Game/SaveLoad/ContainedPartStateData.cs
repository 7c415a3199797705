using System;

/// <summary>A part held by another (a wagon behind its locomotive, cargo or a character in a slot) and the slot it is in.</summary>
[Serializable]
public class ContainedPartStateData
{
    public PartStateData containedPart;
    public int containedInSlot;
}
