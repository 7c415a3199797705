using System;
using UnityEngine;

/// <summary>Loads the game's scenes.</summary>
public class SceneLoader : MonoBehaviour
{
    public static SceneLoader _instance;

    public static void LoadSceneAsync(string sceneName)
    {
        throw new NotImplementedException("SceneLoader: issue 3");
    }

    public void LoadScene(string sceneName)
    {
        throw new NotImplementedException("SceneLoader: issue 3");
    }
}
