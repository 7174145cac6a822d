/*
 * Caches the Unity Analytics data-privacy opt-out status and passes every fetched value on to
 * AppsFlyer device tracking.
 */
using Scripts.Extensions;
using UnityEngine;
using UnityEngine.Analytics;
using Scripts.Services.AppsFlyer;

namespace Scripts.Services.Privacy
{
    public static class PrivacyService
    {
        public static event System.Action StatusChangeEvent;

        public static bool IsOptOut { get; private set; }

        public static void FetchStatus()
        {
            DataPrivacy.FetchOptOutStatus(OnOptOutStatusFetched);
        }

        private static void OnOptOutStatusFetched(bool value)
        {
            Debug.Log("OnOptOutStatusFetched: " + value);
            AppsFlyerService.SetDeviceTrackingDisabled(value);
            // AppsFlyer gets each result, but StatusChangeEvent fires only on a change; since
            // IsOptOut starts false, a first fetch of false raises no event.
            if (IsOptOut == value)
            {
                return;
            }

            IsOptOut = value;
            StatusChangeEvent.SafeInvoke();
        }
    }
}
