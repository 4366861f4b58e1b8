/*
 * Client for the "tapjoy" service. Unlike the other service clients, each method calls
 * WebService.Call directly, with its own fixed log text. On failure the error type is logged, the
 * message is dropped, and the optional error callback runs.
 */
using System;
using System.Collections.Generic;

namespace TTWebServices.Tapjoy
{
	public class Service
	{

		/// <summary>
		/// Every action below is sent under this service name.
		/// </summary>
		private static readonly string serviceName = "tapjoy";

		private class Actions
		{

			public static readonly string PostReward = "postreward";
			public static readonly string GetPendingRewards = "getpendingrewards";
			public static readonly string MarkRewardsClaimed = "markrewardsclaimed";
		}

		public static void GetPendingRewards(
			Action<GetPendingRewardsResponse> cb = null,
			Action errorCb = null
		)
		{
			// The body is empty, so the server must identify the user from the X-User-Id header
			// alone.
			GetPendingRewardsRequest request = new GetPendingRewardsRequest();
			WebService.Call<GetPendingRewardsRequest, GetPendingRewardsResponse>(serviceName, Actions.GetPendingRewards, request, cb, (errorType, errorMessage) =>
				{
					Logger.Error("Could not retrieve pending tapjoy rewards: " + errorType);
					if (errorCb != null)
					{
						errorCb();
					}

				});
		}

		public static void MarkRewardsClaimed(
			List<string> rewardIds,
			Action<MarkRewardsClaimedResponse> cb = null,
			Action errorCb = null
		)
		{
			MarkRewardsClaimedRequest request = new MarkRewardsClaimedRequest();
			request.rewardIds = rewardIds;
			// The id list is passed as given; a null list throws during serialization instead of
			// reaching errorCb.
			WebService.Call<MarkRewardsClaimedRequest, MarkRewardsClaimedResponse>(serviceName, Actions.MarkRewardsClaimed, request, cb, (errorType, errorMessage) =>
				{
					Logger.Error("Could not mark pending tapjoy rewards claimed: " + errorType);
					if (errorCb != null)
					{
						errorCb();
					}

				});
		}
	}
}
