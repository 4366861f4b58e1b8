/*
 * Body of the mark-rewards-claimed action: the ids to mark, which must be non-null to serialize.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TTWebServices.Tapjoy
{

    [Serializable]
	public class MarkRewardsClaimedRequest
    {
        [JsonProperty(Required = Required.Always)]
        public List<string> rewardIds;
    }
}
