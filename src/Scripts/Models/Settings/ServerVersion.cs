/*
 * Holds the app version published by the server along with the store addresses, and decides
 * whether the installed build is older than the server's. CheckNeedDownloadNewApp parses both
 * version strings into VersionFormat and compares them part by part. If either string does not
 * parse as three integer parts, the check reports no update.
 */
using System;

namespace Scripts.Models.Settings
{
    [Serializable]
    public class ServerVersion
    {
        public const string SERVER_SETTING_VERSION = "ServerVersion";

        public string Version = "0.0.0";

        public string AndroidStoreLink = "market://details?id=com.example.squadrivals";

        /// <summary>
        /// Always returns the Android link, whatever the platform.
        /// </summary>
        public string MarketLink { get { return AndroidStoreLink; } }

        public string IOSStoreLink = "itms-apps://itunes.apple.com/app/id0000000000";

        /// <summary>
        /// Returns true only when both versions are valid and the app is strictly older. For
        /// example, app '1.2.10' against server '1.3.0' gives true because minor 2 &lt; 3, while
        /// '1.2' is invalid and gives false.
        /// </summary>
        public bool CheckNeedDownloadNewApp()
        {
            VersionFormat appVersion = new VersionFormat(PublicVariables.APP_VERSION);
            VersionFormat serverVersion = new VersionFormat(Version);

            if (appVersion.Valid && serverVersion.Valid)
            {
                return appVersion < serverVersion;
            }

            return false;
        }

        /// <summary>
        /// Three-part version compared numerically, so '1.10.0' ranks above '1.9.0', unlike plain
        /// string ordering.
        /// </summary>
        struct VersionFormat
        {
            int Major;
            int Minor;
            int Build;
            bool valid;

            public VersionFormat(string versionString)
            {
                valid = false;
                Major = 0;
                Minor = 0;
                Build = 0;

                string[] arr = versionString.Split('.');
                if (arr.Length == 3)
                {
                    // Evaluation stops at the first part that is not an integer, leaving the later
                    // parts at 0 and valid false.
                    valid = int.TryParse(arr[0], out Major) &&
                            int.TryParse(arr[1], out Minor) &&
                            int.TryParse(arr[2], out Build);
                }
            }

            public bool Valid { get { return valid; } }
            /// <summary>
            /// Compares lexicographically: Major decides first, then Minor, then Build. Equal
            /// versions are neither less nor greater.
            /// </summary>
            public static bool operator < (VersionFormat v1, VersionFormat v2)
            {
                if (v1.Major < v2.Major)
                {
                    return true;
                }
                else if (v1.Major == v2.Major)
                {
                    if (v1.Minor < v2.Minor)
                    {
                        return true;
                    }
                    else if (v1.Minor == v2.Minor)
                    {
                        if (v1.Build < v2.Build)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// C# requires the &lt; and &gt; operators to be declared as a pair.
            /// </summary>
            public static bool operator > (VersionFormat v1, VersionFormat v2)
            {
                if (v1.Major > v2.Major)
                {
                    return true;
                }
                else if (v1.Major == v2.Major)
                {
                    if (v1.Minor > v2.Minor)
                    {
                        return true;
                    }
                    else if (v1.Minor == v2.Minor)
                    {
                        if (v1.Build > v2.Build)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }
    }
}
