/*
 * Loads a scene by name through SceneManager.LoadScene, either from a static call or from an
 * instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Loads the game's scenes.</summary>
public class SceneLoader : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened SceneLoader.
    /// </summary>
    public static SceneLoader _instance;

    void Awake()
    {
        _instance = this;
    }

    public static void LoadSceneAsync(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
