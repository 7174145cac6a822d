/*
 * Probes connectivity by pinging a fixed address and waiting about two seconds of frame time at
 * most.
 */
using System.Collections;
using Scripts.Services.InternetReachability.Inspectors.Abstract;
using UnityEngine;

namespace Scripts.Services.InternetReachability.Inspectors
{
    public class PingInternetInspector : BaseInternetInspector
    {
        private const string GOOGLE_PUBLIC_DNS_1 = "8.8.8.8";
        private const string GOOGLE_PUBLIC_DNS_2 = "8.8.4.4";
        private const string APPLE_PUBLIC_DNS = "17.172.224.47";

        private readonly float CRITICAL_PING_SEC = 2f;

        public override IEnumerator InspectConnection()
        {
            var ping = new Ping(GOOGLE_PUBLIC_DNS_1);
            float pingValue = 0f;

            // Time.deltaTime is added once per frame, so the limit follows scaled game time. At 60
            // fps the limit is roughly 120 frames.
            while (pingValue < CRITICAL_PING_SEC && !ping.isDone)
            {
                yield return new WaitForEndOfFrame();
                pingValue += Time.deltaTime;
            }

            // Reachable only if the ping finished within the limit and reported a positive time. A
            // non-positive time counts as failure.
            IsInternetReachable = pingValue < CRITICAL_PING_SEC && ping.time > 0;
            // The ping is destroyed whether it succeeded, failed or timed out.
            ping.DestroyPing();
            yield return null;
        }
    }
}
