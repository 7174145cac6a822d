/*
 * Editor-created asset holding the AppsFlyer developer key and per-platform app IDs.
 */
using UnityEngine;

namespace Scripts.Services.AppsFlyer
{
	[CreateAssetMenu(fileName = "AppsFlyerSettings")]
	public class AppsFlyerSettings : ScriptableObject
	{
		public string DevKey;

		public string AndroidAppID;

		public string IOSAppID;
	}
}
