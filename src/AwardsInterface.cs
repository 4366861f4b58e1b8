using System;
using System.Collections.Generic;
using TTWebServices.Awards;

// The player's pending awards of the web service, and their claim.
public static class AwardsInterface
{
	// The callback gets the pending awards of that type, or null when they could not be had.
	public static void CheckForAwards(string awardType, Action<List<Award>> cb)
	{
		GetPendingAwardsRequest request = new GetPendingAwardsRequest();
		request.userId = AWSManager.Instance.GetCognitoId();
		Service.GetPendingAwards(request, (GetPendingAwardsResponse response) =>
		{
			cb(response.awards.FindAll(award => award.type == awardType));
		}, () => cb(null));
	}

	public static void MarkAwardsClaimed(List<Award> awards, Action<List<Award>> onSuccess, Action<string> onFail)
	{
		ClaimAwardsRequest request = new ClaimAwardsRequest();
		request.userId = AWSManager.Instance.GetCognitoId();
		request.awardIds = awards.ConvertAll(award => award.id);
		Service.ClaimAwards(request, (ClaimAwardsResponse response) => onSuccess(awards), () => onFail("The awards could not be claimed"));
	}
}
