/*
 * Body of the post-scores action: a required list of score updates. Each update carries a time,
 * user, shard, country, tier, races run, score and metadata text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TTWebServices.Leaderboard
{

    [Serializable]
    public class PostScoresRequest
    {
        [JsonProperty(Required = Required.Always)]
        public List<ScoreUpdate> scores;
    }

    [Serializable]
    public class ScoreUpdate
    {

        [JsonProperty(Required = Required.Always)]
        public long epochTime;

        [JsonProperty(Required = Required.Always)]
        public string userId;

        [JsonProperty(Required = Required.Always)]
        public long shard;

        [JsonProperty(Required = Required.Always)]
        public string country;

        [JsonProperty(Required = Required.Always)]
        public long tier;

        [JsonProperty(Required = Required.Always)]
        public long racesRun;

        [JsonProperty(Required = Required.Always)]
        public long score;

        /// <summary>
        /// Unlike the metadata fields in answers, this one is Always, so a null value makes
        /// serialization throw before anything is sent.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string metadata;
    }
}
