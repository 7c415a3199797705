using System.Collections.Generic;
using UnityEngine;

/// <summary>Hands the back button (Escape) to the handler that asked for it last.</summary>
public class AndroidBackButtonListener : MonoBehaviour
{
    private static readonly List<IAndroidBackButtonHandler> handlers = new List<IAndroidBackButtonHandler>();

    public static void NotifyMe(IAndroidBackButtonHandler handler)
    {
        handlers.Remove(handler);
        handlers.Add(handler);
    }

    public static void RemoveMe(IAndroidBackButtonHandler handler)
    {
        handlers.Remove(handler);
    }

    void Update()
    {
        // Handlers of a scene that is gone no longer count.
        handlers.RemoveAll(handler => (handler as Object) == null);
        if (Input.GetKeyDown(KeyCode.Escape) && handlers.Count > 0)
        {
            handlers[handlers.Count - 1].HandleAndroidBackButton();
        }
    }
}
