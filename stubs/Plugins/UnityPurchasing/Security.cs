// Stand-in for Unity IAP receipt validation: the store keys are empty and every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public enum GooglePurchaseState { Purchased }

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; }
		public DateTime purchaseDate { get; }
		public string transactionID { get; }
		public string purchaseToken { get; }
		public GooglePurchaseState purchaseState { get; }
	}

	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; }
		public DateTime purchaseDate { get; }
		public string transactionID { get; }
		public string originalTransactionIdentifier { get; }
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		/// <summary>
		/// Throws for every receipt and ignores the keys and bundle id given to the constructor,
		/// whereas Unity IAP's validator checks a receipt's signature and returns its purchases.
		/// </summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			Debug.Log("[UnityIAP] Validate: receipt refused");
			throw new IAPSecurityException("Receipt refused: no store can vouch for it.");
		}
	}

	public static class GooglePlayTangle
	{
		public static byte[] Data() { return Array.Empty<byte>(); }
	}

	public static class AppleTangle
	{
		public static byte[] Data() { return Array.Empty<byte>(); }
	}
}
