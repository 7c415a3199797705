// Stand-in for the InAppBrowser plug-in, a web view over the game. It draws no pages: it prints the page it opened and the
// scripts run in it, and the page's messages back come in through InAppBrowserBridge.SendJSMessage (the host's call line).
using System;
using UnityEngine;
using UnityEngine.Events;

public static class InAppBrowser
{
    public class DisplayOptions
    {
        public bool displayURLAsPageTitle = true;
        public string pageTitle;
        public string backButtonText;
    }

    public static void OpenURL(string url, DisplayOptions options)
    {
        Console.WriteLine("[InAppBrowser] " + (options.displayURLAsPageTitle ? url : options.pageTitle + " (" + url + ")") + " [" + options.backButtonText + "]");
    }
    public static void OpenURL(string url) { OpenURL(url, new DisplayOptions()); }
    public static void ExecuteJS(string js) { Console.WriteLine("[InAppBrowser] js: " + js); }
}

public class InAppBrowserBridge : MonoBehaviour
{
    [Serializable] public class BrowserJSCallback : UnityEvent<string> { }
    public BrowserJSCallback onJSCallback = new BrowserJSCallback();

    /// <summary>A message from the open page's script to the game.</summary>
    public void SendJSMessage(string message) { onJSCallback.Invoke(message); }
}
