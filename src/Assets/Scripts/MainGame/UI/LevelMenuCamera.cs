using System;
using UnityEngine;

/// <summary>The menu's camera: it pans down to the worlds list and over to the name field.</summary>
public class LevelMenuCamera : MonoBehaviour
{
    public static void PanToLevelsView(bool toLevels)
    {
        throw new NotImplementedException("LevelMenuCamera: issue 3");
    }

    public static void PanToEditName(bool toName)
    {
        throw new NotImplementedException("LevelMenuCamera: issue 3");
    }
}
