/*
 * Body of the awards claim action: the user and the award ids, both of which must be non-null to
 * serialize.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TTWebServices.Awards
{

    [Serializable]
    public class ClaimAwardsRequest
    {
        [JsonProperty(Required = Required.Always)]
        public string userId;

        [JsonProperty(Required = Required.Always)]
        public List<string> awardIds;
    }
}
