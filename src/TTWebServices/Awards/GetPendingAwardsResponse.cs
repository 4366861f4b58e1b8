/*
 * Answer of the pending-awards action: a required list of awards, each with a type, an id, a map
 * from names to amounts, and metadata text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TTWebServices.Awards
{

    [Serializable]
    public class GetPendingAwardsResponse
    {

        [JsonProperty(Required = Required.Always)]
        public List<Award> awards;
    }

    [Serializable]
    public class Award
    {

        [JsonProperty(Required = Required.Always)]
        public string type;

        [JsonProperty(Required = Required.Always)]
        public string id;

        [JsonProperty(Required = Required.Always)]
        public Dictionary<string, long> awards;

        /// <summary>
        /// AllowNull means the key must be present in the JSON but its value may be null.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public string metadata;
    }
}
