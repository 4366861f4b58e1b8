/*
 * Answer of post-scores, in the same board shape that GetLeaderboards returns.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TTWebServices.Leaderboard
{

    [Serializable]
    public class PostScoresResponse
    {

        [JsonProperty(Required = Required.Always)]
        public List<Leaderboard> leaderboards;
    }
}
