using UnityEngine;

public class AppSettings : ScriptableObject
{

    [Tooltip("While set to true the AudioManager will live on after the menu scene.")]
    public bool usesAudioManager = true;
    public string afterLogoScene;
    public string baseAppID;
    public string humanReadableAppID;
    public AppSuffix appSuffix;
    public string appleRateUsUrl;
    public string win10RateUsUrl;

    public static BaseComponentVersionData BaseComponentVersionData = null;

    
    private static AppSettings instance;

    private static AppSettings Instance { get { 

            if(instance == null)
            {
                instance = Resources.Load<AppSettings>("APP_SETTINGS");        
            }
            return instance; 
     }}



    public static string AfterLogoScene { get { return Instance.afterLogoScene; } }
    public static string BaseAppID { get { return Instance.baseAppID; } }
    public static string HumanReadableAppID { get { return Instance.humanReadableAppID; } }
    public static AppSuffix AppSuffix { get { return Instance.appSuffix; } }
    public static bool UsesAudioManager { get { return Instance.usesAudioManager; } }

    public static Platform DetectPlatform()
    {
        Platform platform = Platform.Unknown;


#if UNITY_ANDROID
        platform = Platform.Android;
#endif

        return platform;
    }

    public static string GetAppIdForUrl()
    {
        return Instance.baseAppID + "_" + Instance.humanReadableAppID;
    }

    public static string GetRateUsUrl()
    {
        string url = null;
        if (AppSuffix == AppSuffix.AMAZON)
        {
            url = "https://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier;
        }
        else
        {
            url = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
        }
        return url;
    }
}
