/*
 * Probes connectivity with an HTTP request to a fixed URL and waits up to ten seconds of frame
 * time. The connection counts as reachable only when a success-range code arrives with no network
 * or HTTP error.
 */
using System.Collections;
using Scripts.Services.InternetReachability.Inspectors.Abstract;
using UnityEngine;
using UnityEngine.Networking;

namespace Scripts.Services.InternetReachability.Inspectors
{
    public class WebRequestInternetInspector : BaseInternetInspector
    {
        private string url = "http://google.com";
        private readonly float CRITICAL_PING_SEC = 10f;

        public override IEnumerator InspectConnection()
        {
            var webRequest = new UnityWebRequest(url);
            float pingValue = 0f;

            webRequest.SendWebRequest();
            // Waiting is measured in accumulated scaled Time.deltaTime, not wall-clock time.
            while (pingValue < CRITICAL_PING_SEC && !webRequest.isDone)
            {
                yield return new WaitForEndOfFrame();
                pingValue += Time.deltaTime;
            }

            // Accepts codes 200 through 298, because the upper bound is exclusive at 299.
            var successCode = webRequest.responseCode >= 200 && webRequest.responseCode < 299;
            // The comparison is strict, so a loop that ends at exactly 10 seconds is judged by the
            // response fields instead.
            var timeout = pingValue > CRITICAL_PING_SEC;
            if (timeout)
            {
                IsInternetReachable = false;
            }
            else
            {
                IsInternetReachable = !webRequest.isNetworkError && successCode && !webRequest.isHttpError;
            }

            // The request is disposed on every path before the coroutine ends.
            webRequest.Dispose();
            yield return null;
        }
    }
}
