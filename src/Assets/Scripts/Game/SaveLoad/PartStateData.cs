/*
 * The part itself fills the four fields below; the rest keep their defaults unless one of its
 * components writes them.
 */
using System;
using System.Collections.Generic;

/// <summary>The saved state of one part; each PartComponent adds and applies its own fields.</summary>
[Serializable]
public class PartStateData
{
    public string partPrefabName;
    public string partCategory;
    public SerializableVector3 position;
    public SerializableQuaternion rotation;

    public string tutorialLabel;
    public float requestedVelocity;
    public bool isSwitched;

    public float elapsedTime;
    public int currentFlip;
    public int currentDir;
    public int currentHeading;
    public float currentSpeed;
    public bool isForcedStop;
    public float requestedSpeed;
    public bool currentPathIsReversed;

    /// <summary>
    /// Both pickup arrays start null.
    /// </summary>
    public SerializableVector3[] pickupPositions;
    public SerializableQuaternion[] pickupRotations;
    /// <summary>
    /// Starts null, unlike the two lists below, which start empty.
    /// </summary>
    public List<int> indexesOfFollowers;
    public List<int> indexesOfContainedCargo = new List<int>();
    public List<int> indexesOfContainedCharacters = new List<int>();
}
