using System;
using UnityEngine;

/// <summary>Writes the world of the selected level to its file and the profile with it.</summary>
public static class SaveLoadManager
{
    public static void AutoSave(bool savePreview)
    {
        throw new NotImplementedException("SaveLoadManager.AutoSave: issue 9");
    }
}
