/*
 * Wraps Unity Analytics custom events so callers can send a data dictionary, a single key/value
 * pair or a "pressedButton" value. One-shot variants use PlayerPrefs as a persistent flag per
 * event name, so such an event is sent once per install rather than once per session. A helper
 * also gives the current Unix time in whole seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class AnalyticsBase
{
    /// <summary>
    /// Prepended to event names to form PlayerPrefs keys, e.g. event "Tutorial" is tracked under
    /// "AN_Tutorial".
    /// </summary>
    private static string analyticsPrefix = "AN_";

    public static void AnalyticsEvent(string eventName, Dictionary<string, object> eventData)
    {
        Analytics.CustomEvent(eventName, eventData);
    }

    public static void SimpleEvent(string eventName, string key, string value)
    {
        AnalyticsEvent(eventName, new Dictionary<string, object>() { { key, value } });
    }

    /// <summary>
    /// Int overload of SimpleEvent; private, so only code inside this class can reach it.
    /// </summary>
    private static void SimpleEvent(string eventName, string key, int value)
    {
        AnalyticsEvent(eventName, new Dictionary<string, object>() { { key, value } });
    }

    public static void PressedButtonEvent(string eventName, string value)
    {
        AnalyticsEvent(eventName, new Dictionary<string, object>() { { "pressedButton", value } });
    }

    public static void OneShotPressedButtonEvent(string eventName, string value)
    {
        OneShotEvent(eventName, new Dictionary<string, object>() { { "pressedButton", value } });
    }

    /// <summary>
    /// Sends the event only the first time it is called for the given event name.
    /// </summary>
    /// <returns>True if the event was sent</returns>
    public static bool OneShotEvent(string eventName, Dictionary<string, object> eventData)
    {
        // GetInt returns 0 for a key that was never set, so an unseen event name counts as not yet
        // sent.
        bool alreadySent = PlayerPrefs.GetInt(analyticsPrefix + eventName) > 0;
        if (!alreadySent)
        {
            AnalyticsEvent(eventName, eventData);
            // The flag is written only after the event is handed to Analytics, so an event is
            // never marked sent before it goes out.
            PlayerPrefs.SetInt(analyticsPrefix + eventName, 1);
        }
        return !alreadySent;
    }

    public static int UnixTimeStampNow()
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The cast truncates fractional seconds, e.g. 90.7 seconds after the epoch gives 90.
        return (int)(DateTime.UtcNow - epoch).TotalSeconds;
    }
}
