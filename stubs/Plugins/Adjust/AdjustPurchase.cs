// Stand-in for Adjust purchase verification: every purchase is answered Failed.
using System;
using UnityEngine;
using UnityStandIn;

namespace com.adjust.sdk.purchase
{
	public enum ADJPVerificationState { ADJPVerificationStatePassed, ADJPVerificationStateFailed, ADJPVerificationStateNotVerified }

	public class ADJPVerificationInfo
	{
		public ADJPVerificationState VerificationState { get; internal set; }
		public string Message { get; internal set; }
	}

	public static class AdjustPurchase
	{
		public static void VerifyPurchaseAndroid(string itemSku, string itemToken, string developerPayload, Action<ADJPVerificationInfo> verificationInfoCallback, string sceneName = "AdjustPurchase")
		{
			// The SKU, token and payload are never checked, and nothing reaches Adjust's
			// verification server; the answer is always the same failure.
			Debug.Log("[AdjustPurchase] VerifyPurchaseAndroid " + itemSku + ": refused");
			var info = new ADJPVerificationInfo { VerificationState = ADJPVerificationState.ADJPVerificationStateFailed, Message = "Purchase could not be verified." };
			Engine.RunOnMainThread(() => verificationInfoCallback?.Invoke(info));
		}
	}
}
