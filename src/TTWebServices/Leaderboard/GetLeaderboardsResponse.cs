/*
 * Answer of the get-leaderboards action, a required list of boards. Each board carries a shard, a
 * type, a division, the caller's own entry, an expiration, a prize flag, per-place prize maps, a
 * period id and its entries. A missing required field makes WebService report a SYSTEM error.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TTWebServices.Leaderboard
{

    [Serializable]
    public class GetLeaderboardsResponse
    {

        [JsonProperty(Required = Required.Always)]
        public List<Leaderboard> leaderboards;

    }

    [Serializable]
    public class Leaderboard{

        [JsonProperty(Required = Required.Always)]
        public long shard;

        [JsonProperty(Required = Required.Always)]
        public string leaderboardType;

        /// <summary>
        /// Present in the JSON but possibly null, so readers must check it before use.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public string division;

        /// <summary>
        /// Can be null, which the AllowNull setting permits, so readers must check it before use.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public LeaderboardEntry ownRecord;

        [JsonProperty(Required = Required.Always)]
        public long expiration;

        [JsonProperty(Required = Required.Always)]
        public bool prizesAwarded;

        /// <summary>
        /// A list of maps from names to amounts.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<Dictionary<string, long>> prizes;

        [JsonProperty(Required = Required.Always)]
        public long periodId;

        [JsonProperty(Required = Required.Always)]
        public List<LeaderboardEntry> entries;
    }

    [Serializable]
    public class LeaderboardEntry{

        [JsonProperty(Required = Required.Always)]
        public long score;

        [JsonProperty(Required = Required.Always)]
        public bool isOwnEntry;

        [JsonProperty(Required = Required.Always)]
        public string country;

        /// <summary>
        /// Like division, this key must exist but may be null.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public string metadata;
    }
}
