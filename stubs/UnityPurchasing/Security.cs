// Stand-in for Unity IAP (com.unity.purchasing), UnityEngine.Purchasing.Security: the receipt validator reads the stand-in store's receipts and refuses any other store's receipt or one issued to another app; the tangle classes (made by IAP's obfuscator) hold no key, as the stand-in store signs nothing.
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    internal sealed class StandInPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }

        public DateTime purchaseDate { get; set; }

        public string transactionID { get; set; }
    }

    public class CrossPlatformValidator
    {
        private readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        /// <summary>Throws IAPSecurityException for an unreadable receipt, another store's receipt or another app's.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            JObject receipt;
            JObject payload;
            try
            {
                receipt = JObject.Parse(unityIAPReceipt);
                payload = JObject.Parse((string)receipt["Payload"]);
            }
            catch (Exception e)
            {
                throw new IAPSecurityException("Invalid receipt data: " + e.Message);
            }
            if ((string)receipt["Store"] != "fake")
            {
                throw new IAPSecurityException("Store not supported: " + receipt["Store"]);
            }
            if ((string)payload["packageName"] != appBundleId)
            {
                throw new IAPSecurityException("Invalid bundle id: " + payload["packageName"]);
            }
            return new IPurchaseReceipt[]
            {
                new StandInPurchaseReceipt
                {
                    productID = (string)payload["productId"],
                    purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds((long)payload["purchaseTime"]).UtcDateTime,
                    transactionID = (string)receipt["TransactionID"]
                }
            };
        }
    }

    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class UnityChannelTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
