// Stand-in for the Firebase Unity SDK, Firebase.DynamicLinks: no link ever arrives from outside; a test raises one with DynamicLinks.ReceiveLink, and as in Firebase a link that arrives before anyone listens is delivered to the first listener.
using System;
using System.Collections.Generic;

namespace Firebase.DynamicLinks
{
    public sealed class ReceivedDynamicLink
    {
        public Uri Url { get; }

        internal ReceivedDynamicLink(Uri url)
        {
            Url = url;
        }
    }

    public sealed class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; }

        internal ReceivedDynamicLinkEventArgs(ReceivedDynamicLink link)
        {
            ReceivedDynamicLink = link;
        }
    }

    public static class DynamicLinks
    {
        private static readonly Queue<ReceivedDynamicLinkEventArgs> pending = new Queue<ReceivedDynamicLinkEventArgs>();
        private static EventHandler<ReceivedDynamicLinkEventArgs> received;

        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived
        {
            add
            {
                received += value;
                while (pending.Count > 0)
                {
                    value(null, pending.Dequeue());
                }
            }
            remove
            {
                received -= value;
            }
        }

        /// <summary>Stand-in only: the app receives this link now (or its first listener does).</summary>
        public static void ReceiveLink(string url)
        {
            ReceivedDynamicLinkEventArgs args = new ReceivedDynamicLinkEventArgs(new ReceivedDynamicLink(new Uri(url)));
            if (received == null)
            {
                pending.Enqueue(args);
                return;
            }
            received(null, args);
        }
    }
}
