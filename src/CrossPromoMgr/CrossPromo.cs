/*
 * Drives a cross-promotion button from a remote service. If the device has a network connection,
 * Start builds the page URL and a coroutine queries the service. The status header then picks one
 * of these: keep the button hidden, show it, show it with a campaign badge check, or swap its icon
 * for a downloaded or cached image. currentCampaignID is shared by the coroutines and
 * GoToMoreAppsPage. The campaign last opened is stored in PlayerPrefs, and the badge shows when
 * the current campaign differs from it. The animator is fetched in Awake and must be there before
 * any badge call.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class CrossPromo : MonoBehaviour
{
    /// <summary>
    /// Values match HTTP status codes. INVALID (0) results when the header is missing or cannot be
    /// parsed; no switch case handles it, so the button stays hidden.
    /// </summary>
    private enum StatusCode : int
    {
        INVALID = 0,
        NO_CAMPAIGN = 204,
        OK = 200,
        SEE_OTHER = 303,
        NOT_FOUND = 404
    }

    private const string overrideIconFileName = "OverrideButtonXP";

    private const string notificationPPKey = "XP_Notification";
    private const string overrideIconPPKey = "XP_OverrideIcon";

    private const string iconBaseURL = "https://xp.promo-service.example/icon2?app=";
    private const string pageBaseURL = "https://xp.promo-service.example/?app=";
    private const string serviceBaseURL = "https://xp.promo-service.example/fbutton?app=";

    private string currentCampaignID;
    private string pageUrl;
    private string serviceUrl;

    public Image buttonGraphics;

    public GameObject buttonObject;

    private Animator animator;

    private void Awake()
    {
        animator = buttonObject.GetComponent<Animator>();
    }

    private void Start()
    {
        // Hidden by default; only the successful service branches turn it on.
        buttonObject.SetActive(false);
        if (HasConnection())
        {
            // Starts as the stored campaign. Only the 204 and 200 replies overwrite it, so under
            // 303 the badge check compares the stored ID with itself and reports nothing new.
            currentCampaignID = PlayerPrefs.GetString(notificationPPKey, string.Empty);
            pageUrl = BuildURL(pageBaseURL);
            StartCoroutine(CheckWithServerHowToProceed());
        } else
        {
            Debug.Log("no Connection");
        }
        
    }

    private IEnumerator CheckWithServerHowToProceed()
    {
        serviceUrl = BuildURL(serviceBaseURL);

        Debug.Log("Checking with service at: " + serviceUrl);

        WWW www = new WWW(serviceUrl);
        yield return www;

        // An empty error string means the request succeeded.
        if (string.IsNullOrEmpty(www.error))
        {
            // Handle response status codes
            StatusCode statusCode = GetStatusCode(www.responseHeaders);   
            switch(statusCode)
            {
                case StatusCode.NO_CAMPAIGN:
                    // No campaign: the button is shown without starting a badge check.
                    currentCampaignID = string.Empty;

                    buttonObject.SetActive(true);
                    break;
                case StatusCode.OK:
                    // The response body is taken as the campaign ID.
                    currentCampaignID = (www.text == null) ? string.Empty : www.text;

                    buttonObject.SetActive(true);
                    StartCoroutine(NotificationCheck());
                    break;
                case StatusCode.SEE_OTHER:
                    // The Location header gives the icon URL; the button is only activated once
                    // that icon is loaded.
                    string seeOtherUrl = GetSeeOtherUrl(www.responseHeaders);
                    StartCoroutine(LoadOverrideIcon(seeOtherUrl));
                    StartCoroutine(NotificationCheck());
                    break;
                case StatusCode.NOT_FOUND:
                    Debug.Log("Something is wrong. Hiding CrossPromotion");
                    break;
            }
            Debug.Log("Got service response " + statusCode);
        } else
        {
            Debug.LogWarning(string.Format("WWW error: {0}\nFailed to contact cross promotion service: {1}", www.error,pageUrl));
        }
        // Dispose runs on both the success and the error path.
        www.Dispose();
    }

    private void PrintResponseHeaders(Dictionary<string, string> responseHeaders)
    {
        if (responseHeaders.Count > 0)
        {
            foreach (KeyValuePair<string, string> kvp in responseHeaders)
            {
                Debug.Log(kvp.Key + "=" + kvp.Value + "\n");
            }
        }
    }

    private StatusCode GetStatusCode(Dictionary<string, string> responseHeaders)
    {
        StatusCode statusCode = StatusCode.INVALID;
        if (responseHeaders.Count > 0)
        {
            string status = null;
            responseHeaders.TryGetValue("STATUS", out status);
            if (status != null && status.Length > 1)
            {
                // The STATUS value looks like "HTTP/1.1 204 No Content"; the second
                // space-separated token "204" is parsed and maps to NO_CAMPAIGN.
                status = status.Split(' ')[1];
            }
            Debug.Log("Status code: " + status);

            int statusCodeNumber = 0;
            if (int.TryParse(status, out statusCodeNumber))
            {
                // A parsed number outside the enum is cast as-is and matches no switch case.
                statusCode = (StatusCode)statusCodeNumber;
            } else
            {
                Debug.LogWarning("Cross promotion service got unhandled status code: " + statusCodeNumber);
            }
        }
        return statusCode;
    }

    private string GetSeeOtherUrl(Dictionary<string,string> responseHeaders)
    {
        string customUrl = null;

        if (responseHeaders.Count > 0)
        {
            // customUrl stays null when the Location header is absent.
            responseHeaders.TryGetValue("LOCATION", out customUrl);
        }
        return customUrl;
    }

    public void GoToMoreAppsPage()
    {
        if (!string.IsNullOrEmpty(currentCampaignID))
        {
            // Stores the campaign as seen before the badge is cleared, so the next
            // NotificationCheck finds nothing new; an empty ID is not stored.
            PlayerPrefs.SetString(notificationPPKey, currentCampaignID);
        } else {
            Debug.Log("currentCampaignID: " + currentCampaignID);
        }

        ShowNotification(false);

        string targetUrl;
        if (string.IsNullOrEmpty(currentCampaignID))
        {
            targetUrl = pageUrl;
        } else
        {
            // e.g. campaign "c7" gives pageUrl + "&campaign=c7".
            targetUrl = pageUrl + "&campaign=" + currentCampaignID;
        }

        Debug.Log("Using url:" + targetUrl);
        AnalyticsBase.AnalyticsEvent(
               "OpenedMoreAppsPage",
               new Dictionary<string, object>()
               {
                    {"url", targetUrl},
                    {"campaign", currentCampaignID}
               }
           );

        ZenvotiaBrowser.OpenURL(targetUrl);
    }

    private string BuildURL(string baseUrl)
    {
        // e.g. base ID "123", suffix AMAZON, readable ID "Game", Android, language "en" appends
        // "123AMAZON_Game_android_en"; with no suffix and an Unknown platform it appends
        // "123_Game_en".
        StringBuilder sb = new StringBuilder(baseUrl);
        sb.Append(AppSettings.BaseAppID);
        if (AppSettings.AppSuffix != AppSuffix.none)
        {
            sb.Append(AppSettings.AppSuffix.ToString().ToUpper());
        }
        sb.Append("_");
        sb.Append(AppSettings.HumanReadableAppID);
        Platform appPlatform = AppSettings.DetectPlatform();
        if (appPlatform != Platform.Unknown)
        {
            sb.Append("_");
            sb.Append(appPlatform.ToString().ToLower());
        }
        sb.Append("_");
        sb.Append(Localization.Instance.CurrentLanguage);
        return sb.ToString();
    }

    private float _timeUntilNextAllowedClick = -1;
    private const float BUTTON_SPAM_TIME = 2;
    private void Update()
    {
        // Counts down only while positive; it starts at -1, so it stays idle until set to a
        // positive value.
        if (_timeUntilNextAllowedClick > 0)
        {
            _timeUntilNextAllowedClick -= Time.deltaTime;
        }
    }

    public static bool HasConnection()
    {
        // Reachability only reports that a network path exists, not that the service will answer.
        return (Application.internetReachability != NetworkReachability.NotReachable);
    }

    public IEnumerator NotificationCheck()
    {
        // Waits one frame before reading currentCampaignID and setting the badge.
        yield return null; // Wait a frame
        ShowNotification(IsNewNotification(currentCampaignID));
    }

    private void ShowNotification(bool show)
    {
        animator.SetBool("NotificationActive", show);
    }

    private bool IsNewNotification(string notificationID)
    {
        if (!string.IsNullOrEmpty(notificationPPKey))
        {
            string oldID = PlayerPrefs.GetString(notificationPPKey, string.Empty);
            // Any difference counts as new, e.g. current "" against stored "c7" gives true.
            return (notificationID != oldID);
        }
        return false;
    }

    private IEnumerator LoadOverrideIcon(string iconUrl)
    {
        string overrideIconUrl = PlayerPrefs.GetString(overrideIconPPKey, string.Empty);
        // The cached PNG is reused only if it came from the same URL and the file still exists;
        // otherwise it is downloaded again.
        bool alreadyHaveIcon = !string.IsNullOrEmpty(overrideIconUrl) && overrideIconUrl.Equals(iconUrl);

        if (!alreadyHaveIcon || !WonderIO.FileExists(overrideIconFileName + ".png"))
        {
            Debug.Log("Downloading XP icon from: " + iconUrl);

            WWW www = new WWW(iconUrl);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D overrideIcon = www.texture;
                // Images of 8×8 pixels or less are ignored, which leaves the button hidden.
                if (overrideIcon != null && overrideIcon.width > 8 && overrideIcon.height > 8)
                {
                    buttonObject.SetActive(true);

                    OverrideButtonImage(overrideIcon);
                    WonderIO.SaveImagePNG(overrideIcon, overrideIconFileName);
                    // The URL is recorded only after a good download and save, so a failed
                    // download is retried on the next run.
                    PlayerPrefs.SetString(overrideIconPPKey, iconUrl);
                }
            } else
            {
                Debug.Log(string.Format("WWW error: {0}\nFailed to download override cross promo icon from: {1}", www.error, iconUrl));
            }
            www.Dispose();
        } else
        {
            Debug.Log("Using cached XP icon");
            Texture2D overrideIconTexture = WonderIO.LoadImage(overrideIconFileName);
            if (overrideIconTexture != null)
            {
                buttonObject.SetActive(true);

                OverrideButtonImage(overrideIconTexture);
            }
        }
    }

    private void OverrideButtonImage(Texture2D overrideTexture)
    {
        // The sprite covers the whole texture, with its pivot at the bottom-left (Vector2.zero)
        // and the current sprite's pixels per unit, so its scale matches the original graphic.
        Rect spriteRect = new Rect(Vector3.zero, new Vector2(overrideTexture.width, overrideTexture.height));
        buttonGraphics.overrideSprite = Sprite.Create(overrideTexture, spriteRect, Vector2.zero, buttonGraphics.sprite.pixelsPerUnit); //LEGIT, information how do get these parameters https://docs.unity3d.com/ScriptReference/Sprite.Create.html
    }
}
