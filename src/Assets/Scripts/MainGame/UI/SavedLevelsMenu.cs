using System;
using UnityEngine;

/// <summary>The worlds list of the active profile in level select, with a new-world entry.</summary>
public class SavedLevelsMenu : MonoBehaviour
{
    public static void LoadLevels()
    {
        throw new NotImplementedException("SavedLevelsMenu: issue 3");
    }

    public static void OnDeletedLevel(int levelIndex)
    {
        throw new NotImplementedException("SavedLevelsMenu: issue 3");
    }
}
