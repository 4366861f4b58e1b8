/*
 * Answer of the pending-rewards action: a required list of rewards, each with an id, a currency
 * name and an amount. If any field is missing, WebService reports a SYSTEM error.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TTWebServices.Tapjoy
{

    [Serializable]
	public class GetPendingRewardsResponse
    {

        [JsonProperty(Required = Required.Always)]
        public List<PendingReward> pendingRewards;
    }

    [Serializable]
    public class PendingReward {

        [JsonProperty(Required = Required.Always)]
        public string id;

        [JsonProperty(Required = Required.Always)]
        public string currency;

        [JsonProperty(Required = Required.Always)]
        public long amount;
    }
}
