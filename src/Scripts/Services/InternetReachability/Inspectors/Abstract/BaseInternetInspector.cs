/*
 * Base for connection probes: the InspectConnection coroutine sets IsInternetReachable, which
 * callers read once it has finished.
 */
using System.Collections;

namespace Scripts.Services.InternetReachability.Inspectors.Abstract
{
    public abstract class BaseInternetInspector
    {
        public bool IsInternetReachable { get; protected set; }

        public abstract IEnumerator InspectConnection();
    }
}
