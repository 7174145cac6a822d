/*
 * Probes connectivity by downloading a fixed URL with WWW and waiting until it finishes, with no
 * timeout of its own. Any error text counts as unreachable; a null or empty error counts as
 * reachable.
 */
using System.Collections;
using Scripts.Services.InternetReachability.Inspectors.Abstract;
using UnityEngine;

namespace Scripts.Services.InternetReachability.Inspectors
{
    public class WwwInternetInspector : BaseInternetInspector
    {
        private string url = "http://google.com";

        public override IEnumerator InspectConnection()
        {
            var www = new WWW(url);
            yield return www;

            IsInternetReachable = string.IsNullOrEmpty(www.error);
            www.Dispose();
            yield return null;
        }
    }
}
