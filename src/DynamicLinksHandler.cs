/*
 * Subscribes to Firebase Dynamic Links when the component starts and logs the URL of each link the
 * app receives.
 */
using Firebase.DynamicLinks;
using UnityEngine;

public class DynamicLinksHandler : MonoBehaviour
{
    void Start()
    {
        DynamicLinks.DynamicLinkReceived += OnDynamicLink;
    }

    // Log the dynamic link received by the application.
    void OnDynamicLink(object sender, ReceivedDynamicLinkEventArgs args) {
        var dynamicLink = args.ReceivedDynamicLink;
        Debug.LogFormat("Received dynamic link {0}", dynamicLink.Url.OriginalString);
    }
}
