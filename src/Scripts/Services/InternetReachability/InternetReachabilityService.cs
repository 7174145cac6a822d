/*
 * Keeps a current online flag by running the chosen inspector in a loop: probe, store the result,
 * wait one second, repeat. Initialize must run first to pick the inspector; until then the loop
 * cannot start. When the app regains focus, the flag is forced to false and the loop restarts, so
 * listeners see offline until the next probe succeeds. ChangeEvent fires only when the flag
 * actually changes value.
 */
using System;
using System.Collections;
using Scripts.Core.Types;
using Scripts.Extensions;
using Scripts.Services.InternetReachability.Inspectors;
using Scripts.Services.InternetReachability.Inspectors.Abstract;
using UnityEngine;

namespace Scripts.Services.InternetReachability
{
    public class InternetReachabilityService : SingletonMonoBehaviour<InternetReachabilityService>
    {
        private BaseInternetInspector inspector;
        private const float DELAY_TIME_SEC = 1f;

        public event Action ChangeEvent;

        public bool IsInternetReachable { get; private set; }

        private Coroutine coroutine;

        /// <summary>
        /// Any type other than Ping or WebRequest falls back to the WWW inspector. Calling again
        /// replaces the inspector and restarts the loop.
        /// </summary>
        public void Initialize(InspectorType inspectorType)
        {
            switch (inspectorType)
            {
                case InspectorType.Ping:
                    inspector = new PingInternetInspector();
                    break;
                case InspectorType.WebRequest:
                    inspector = new WebRequestInternetInspector();
                    break;
                default:
                    inspector = new WwwInternetInspector();
                    break;
            }

            StartCoroutine();
        }

        public void ResetInternetReachability()
        {
            SetInternetReachable(false);
        }

        private void OnApplicationFocus(bool isfocus)
        {
            if (isfocus)
            {
                // Resetting first makes the flag read false until the restarted probe reports.
                ResetInternetReachability();
                StartCoroutine();
            }
        }

        private void StartCoroutine()
        {
            if (inspector == null)
            {
                return;
            }

            // The previous loop is stopped so that Initialize and focus calls never leave two
            // probe loops running.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            coroutine = StartCoroutine(InspectInternetConnection());
        }

        private IEnumerator InspectInternetConnection()
        {
            while (true)
            {
                // Yielding the inspector's IEnumerator runs it as a nested coroutine, so its
                // result is set before the next line reads it.
                yield return inspector.InspectConnection();
                SetInternetReachable(inspector.IsInternetReachable);

                // WaitForSeconds uses scaled time, so the one-second pause stretches when time
                // scale is lowered.
                yield return new WaitForSeconds(DELAY_TIME_SEC);
            }
        }

        private void SetInternetReachable(bool value)
        {
            // Equal values are ignored, so repeated identical probe results raise no event or log.
            if (value != IsInternetReachable)
            {
                IsInternetReachable = value;
                Debug.Log($"Internet reachability changed. Status: {IsInternetReachable}");
                ChangeEvent.SafeInvoke();
            }
        }
    }
}
