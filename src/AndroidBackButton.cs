/*
 * Relays the Escape key, which Android's back button also raises, to an inspector-assigned event
 * each frame; QuitApplication and LoadLevel are targets that event can call.
 */
using System;
using UnityEngine.Events;

public class AndroidBackButton : UnityEngine.MonoBehaviour
{

    [Serializable]
    public class EscapePressedEvent : UnityEvent
    {
    }

    public EscapePressedEvent _onEscapeClicked;

    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
        {
            _onEscapeClicked.Invoke();
        }
    }

    public void QuitApplication()
    {
        UnityEngine.Debug.Log("Quit by ESC/Android Back Button");
        UnityEngine.Application.Quit();
    }

    public void LoadLevel(string levelName)
    {
        SceneLoader.LoadSceneAsync(levelName);
    }
}
