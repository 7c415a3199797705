// Stand-in for the InAppBrowser plug-in: InAppBrowser.OpenURL/ExecuteJS with DisplayOptions, and InAppBrowserBridge's JS callback (behaviour comes with issue 11).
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

    public static void OpenURL(string url, DisplayOptions options) { throw new NotImplementedException("InAppBrowser: issue 11"); }
    public static void OpenURL(string url) { OpenURL(url, new DisplayOptions()); }
    public static void ExecuteJS(string js) { throw new NotImplementedException("InAppBrowser: issue 11"); }
}

public class InAppBrowserBridge : MonoBehaviour
{
    [Serializable] public class BrowserJSCallback : UnityEvent<string> { }
    public BrowserJSCallback onJSCallback = new BrowserJSCallback();
}
