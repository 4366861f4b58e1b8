/*
 * Body of the pending-awards action, which names only the user.
 */
using System;
using Newtonsoft.Json;

namespace TTWebServices.Awards
{
    [Serializable]
    public class GetPendingAwardsRequest
    {
        [JsonProperty(Required = Required.Always)]
        public string userId;
    }
}
