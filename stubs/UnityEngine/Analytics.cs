// Stand-in for Unity's engine (UnityEngine.Analytics): DataPrivacy. No analytics service: the opt-out status is answered at once
// as "not opted out" (false), the default of a device that never opted out.
using System;

namespace UnityEngine.Analytics
{
    public static class DataPrivacy
    {
        public static void FetchOptOutStatus(Action<bool> optOutAction = null) => optOutAction?.Invoke(false);
        public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null) => failure?.Invoke("Analytics service is not available.");
    }
}
