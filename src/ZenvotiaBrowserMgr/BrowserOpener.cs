/*
 * On button click, opens pageToOpen in the in-app browser with a fixed page title in place of the
 * URL.
 */
using UnityEngine;

public class BrowserOpener : MonoBehaviour {

    public string pageToOpen = "http://www.google.com";

    public void OnButtonClicked()
    {
        InAppBrowser.DisplayOptions displayOptions = new InAppBrowser.DisplayOptions();
        displayOptions.displayURLAsPageTitle = false;
        displayOptions.pageTitle = "InAppBrowser example";

        InAppBrowser.OpenURL(pageToOpen, displayOptions);
    }
}
