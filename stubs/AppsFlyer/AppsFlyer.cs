// Stand-in for the AppsFlyer Unity plugin (legacy v4 API, global namespace): keeps its settings and records each tracked event in a static list instead of sending it; nothing is recorded while device tracking is disabled.
using System.Collections.Generic;

public class AFInAppEvents
{
    public const string CONTENT_ID = "af_content_id";
    public const string CURRENCY = "af_currency";
    public const string INITIATED_CHECKOUT = "af_initiated_checkout";
    public const string PRICE = "af_price";
    public const string PURCHASE = "af_purchase";
    public const string QUANTITY = "af_quantity";
    public const string REVENUE = "af_revenue";
}

public class AppsFlyer
{
    /// <summary>Stand-in only: every event tracked so far, oldest first.</summary>
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    private static bool isDebug;
    private static bool trackingDisabled;

    // Nothing is sent anywhere, so the key and app id are not kept.
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setIsDebug(bool debug)
    {
        isDebug = debug;
    }

    public static void setAppID(string appId)
    {
    }

    public static void init(string devKey)
    {
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        if (trackingDisabled)
        {
            return;
        }
        TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues ?? new Dictionary<string, string>())));
        if (isDebug)
        {
            UnityEngine.Debug.Log("AppsFlyer event " + eventName);
        }
    }

    public static void setDeviceTrackingDisabled(bool state)
    {
        trackingDisabled = state;
    }
}
