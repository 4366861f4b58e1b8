/*
 * Period id, type and place, each of which must be present in the JSON or parsing fails.
 */
using System;
using Newtonsoft.Json;

namespace TTWebServices.Leaderboard
{
    [Serializable]
    public class AwardMetadata
    {

        [JsonProperty(Required = Required.Always)]
        public long periodId;

        [JsonProperty(Required = Required.Always)]
        public string type;

        [JsonProperty(Required = Required.Always)]
        public int place;
    }
}
