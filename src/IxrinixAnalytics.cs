/*
 * Each method reports one game event through AnalyticsBase. Most pass an event name with a
 * parameter dictionary, which is empty where the event carries no data; button presses go through
 * PressedButtonEvent, and the crane choice goes through SimpleEvent.
 */
using System.Collections.Generic;

/// <summary>The game's analytics events, each sent through AnalyticsBase.</summary>
public static class IxrinixAnalytics
{
    public static void CreatedProfile()
    {
        AnalyticsBase.AnalyticsEvent("CreatedProfile", new Dictionary<string, object>());
    }

    public static void EditProfile()
    {
        AnalyticsBase.AnalyticsEvent("EditProfile", new Dictionary<string, object>());
    }

    public static void DeletedProfile()
    {
        AnalyticsBase.AnalyticsEvent("DeletedProfile", new Dictionary<string, object>());
    }

    public static void PressedProfileNameButton()
    {
        // Every button press is sent under the one event name "PressedButton", and the second
        // argument tells the buttons apart.
        AnalyticsBase.PressedButtonEvent("PressedButton", "ProfileName");
    }

    public static void DestroyedWorld()
    {
        AnalyticsBase.AnalyticsEvent("DestroyedWorld", new Dictionary<string, object>());
    }

    public static void PressedGiftButtonInProfilePage()
    {
        AnalyticsBase.PressedButtonEvent("PressedButton", "GiftButtonInProfilePage");
    }

    public static void PressedFirstPersonCameraButton()
    {
        AnalyticsBase.PressedButtonEvent("PressedButton", "FirstPersonCamera");
    }

    public static void SelectedCrane(string craneName)
    {
        AnalyticsBase.SimpleEvent("SelectedCrane", "crane", craneName);
    }

    public static void RecievedUpdateGift(int gameVersion)
    {
        AnalyticsBase.AnalyticsEvent("RecievedUpdateGift", new Dictionary<string, object>() { { "gameVersion", gameVersion } });
    }

    public static void RecievedGiftFromJoy(int level, string partPrefabName, int amount)
    {
        // The values are reported under the keys "level", "part" and "amount", so the prefab name
        // arrives as "part".
        AnalyticsBase.AnalyticsEvent("RecievedGiftFromJoy", new Dictionary<string, object>() { { "level", level }, { "part", partPrefabName }, { "amount", amount } });
    }
}
