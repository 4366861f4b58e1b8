/*
 * Body of the get-leaderboards action. Service.GetLeaderboards fills the user, shard and country
 * from its arguments.
 */
using System;
using Newtonsoft.Json;

namespace TTWebServices.Leaderboard
{
    [Serializable]
    public class GetLeaderboardsRequest
    {

        [JsonProperty(Required = Required.Always)]
        public string userId;

        [JsonProperty(Required = Required.Always)]
        public long shard;

        [JsonProperty(Required = Required.Always)]
        public string country;
    }
}
