/*
 * Wraps one LevelData in a ScriptableObject, which Unity can keep as an asset.
 */
using UnityEngine;

public class LevelDataWrapper : ScriptableObject
{
    public LevelData levelData;
}
