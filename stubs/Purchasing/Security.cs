// Stand-in for Unity IAP: receipt validation, and the obfuscated store keys (here without key data).
using System;

namespace UnityEngine.Purchasing
{
    public interface IPurchaseReceipt
    {
    }

    public enum GooglePurchaseState
    {
        Purchased = 0
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public GooglePurchaseState purchaseState { get; private set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public DateTime purchaseDate { get; private set; }
        public DateTime cancellationDate { get; private set; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey;
        readonly byte[] appleRootCert;

        /// <summary>
        /// The appBundleId argument is dropped, whereas Unity's validator checks it against Apple
        /// receipts.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appleRootCert = appleRootCert;
        }

        // No store key is known here, so no receipt can be proved genuine.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            // Every path throws, so no receipt is ever returned. Unity's validator returns the
            // parsed receipts once their signatures check out.
            if (googlePublicKey == null || googlePublicKey.Length == 0)
                throw new IAPSecurityException("no Google Play public key to check the receipt against");
            if (appleRootCert == null || appleRootCert.Length == 0)
                throw new IAPSecurityException("no Apple root certificate to check the receipt against");
            throw new IAPSecurityException("the receipt's signature cannot be checked here");
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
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
}
