/*
 * Opens a URL in the in-app browser with a fixed title and a back button whose label is the
 * localized BackLabel text, so Localization.Instance must be usable when it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ZenvotiaBrowser : MonoBehaviour
{
    public static void OpenURL(string url)
    {
        InAppBrowser.DisplayOptions displayOptions = new InAppBrowser.DisplayOptions();
        displayOptions.displayURLAsPageTitle = false;
        displayOptions.pageTitle = "Zenvotia";
        displayOptions.backButtonText = Localization.Instance.Localize(LocalizationKeys.BackLabel);

        InAppBrowser.OpenURL(url, displayOptions);
    }
}
