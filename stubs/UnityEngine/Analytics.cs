// Stand-in for Unity's engine (UnityEngine.Analytics): DataPrivacy. No analytics service: the opt-out status is answered at once
// as "not opted out" (false), the state of a device that never opted out.
using System;

namespace UnityEngine.Analytics
{
    public static class DataPrivacy
    {
        public static void FetchOptOutStatus(Action<bool> optOutAction = null) => optOutAction?.Invoke(false);
    }
}
