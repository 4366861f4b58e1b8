/*
 * Fetches, caches and reports leaderboard data through a web service, and hands callers two
 * dictionaries keyed by leaderboard type: one for the current period and one for the previous
 * period. GetLeaderboards and ReportScore both pass the service's raw boards through
 * fromRawLeaderboards. That method ranks the entries, maps the type strings, drops boards from
 * other shards or older periods, and converts the prizes. Both callers store a non-empty result in
 * the shared static cache along with the time it was stored. callbackWithDictionaries then splits
 * the boards by isForCurrentWeek before calling the caller's callback.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TTWebServices;
using TTWebServices.Leaderboard;

public class LeaderboardInterface
{
    /// <summary>
    /// Global comes from the service type "shard", Region from "region" and League from "cohort",
    /// as mapped in fromRawLeaderboards.
    /// </summary>
    public enum LeaderboardType
    {
        Global,
        Region,
        League
    };

    /// <summary>
    /// Player details that ReportScore serializes to JSON into each score update and that
    /// fromRawEntry parses back out of each entry.
    /// </summary>
    public class Metadata
    {
        public string nickName;
        public string horseColor;
        public string jockeyColor;
        /// <summary>
        /// Empty unless the horse has a second hybrid texture; in that case it holds an RGBA string
        /// from TTUtils.ColorToRGBAString.
        /// </summary>
        public string horseColorMod;
        /// <summary>
        /// Set to the highest region the player has unlocked, taken from RegionDataManager.
        /// </summary>
        public int tier;
        public string profilePicUrl;
    }

    public class Prize
    {
        public long premium;
        public long cash;
    }

    public class Leaderboard
    {
        public List<LeaderboardEntry> entries = new List<LeaderboardEntry>();

        /// <summary>
        /// Holds the raw periodId; the largest periodId in a response counts as the current week.
        /// </summary>
        public long season;
        public TTDateTime periodExpiration;
        public LeaderboardType type;

        public Prize firstPrize = new Prize();
        public Prize secondPrize = new Prize();
        public Prize thirdPrize = new Prize();

        /// <summary>
        /// Stays 0 when the raw board has no ownRecord.
        /// </summary>
        public long ownScore;
        public bool isForCurrentWeek;
        public bool prizesAwarded;

        public string region;
    }

    public class LeaderboardEntry
    {
        public int rank;
        public long score;
        public bool isOwnEntry;

        public string countryCode;

        public Metadata metadata;
    }

    /// <summary>
    /// Converted boards plus the time they were stored; GetLeaderboards reuses them for 10 minutes.
    /// </summary>
    public class LeaderboardCached
    {
        public TTDateTime date;
        public List<Leaderboard> leaderboards;
        public LeaderboardCached (TTDateTime theDate, List<Leaderboard> theLeaderboards)
        {
            this.date = theDate;
            this.leaderboards = theLeaderboards;
        }
    }

    /// <summary>
    /// Shared by GetLeaderboards and ReportScore; stays null until a response holds at least one
    /// usable board.
    /// </summary>
    static LeaderboardCached _localCache;

    /// <summary>
    /// Sent with every fetch and every score; boards of type "shard" that come back from any other
    /// shard are dropped.
    /// </summary>
    static long _shard = 1;

    public static void GetLeaderboards(Action<Dictionary<LeaderboardType, Leaderboard>,Dictionary<LeaderboardType, Leaderboard>> cb, bool force = false, Action errorCb = null)
    {

        // The cache is valid for 10 minutes: stored at minute 0, it serves calls until just before
        // minute 10. Passing force always goes to the service.
        if(!force && _localCache != null && _localCache.date.AddMinutes(10) > TTDateTime.Now){
            Logger.Info("Using local leaderboards", "orange");
            callbackWithDictionaries(_localCache.leaderboards, cb);
        }else{
            Service.GetLeaderboards(AWSManager.Instance.GetCognitoId(), _shard, TTNativeUtils.Instance.GetLocaleInfo().Region, (GetLeaderboardsResponse response) =>
            {
                List<Leaderboard> leaderboards = fromRawLeaderboards(response.leaderboards);
                Logger.Info("Using live leaderboards", "orange");
                // An empty result keeps the older cache, but the callback still runs, receiving
                // two empty dictionaries.
                if(leaderboards != null && leaderboards.Count > 0){
                    _localCache = new LeaderboardCached(TTDateTime.Now,leaderboards);
                }
                callbackWithDictionaries(leaderboards, cb);
            }, errorCb);
        }
    }

    public static void ReportScore(long score, Action<Dictionary<LeaderboardType, Leaderboard>,Dictionary<LeaderboardType, Leaderboard>> cb = null, Action<long> failCallback = null)
    {
        int maxRegionUnlocked = RegionDataManager.Instance.GetMaxRegionUnlocked();

        Horse horse = UserHorseManager.GetActiveHorse();
        Metadata meta = new Metadata();
        meta.nickName = UserDataManager.Instance.userData.nickName;
        meta.horseColor = horse.horsecolor;
        meta.jockeyColor = horse.jockeycolor;
        meta.tier = maxRegionUnlocked;
        meta.horseColorMod = string.Empty;
        // A second hybrid texture replaces the base horse color, and its color modifier is sent
        // along as an RGBA string.
        if(!string.IsNullOrEmpty(horse.hybridtexturetwo)){
            meta.horseColor = horse.hybridtexturetwo;
            meta.horseColorMod = TTUtils.ColorToRGBAString(horse.hybridColorMod);
        }
        meta.profilePicUrl = UserDataManager.Instance.userData.profilePicUrl;
        List<ScoreUpdate> scoreUpdates = new List<ScoreUpdate>();
        ScoreUpdate update = new ScoreUpdate();
        update.userId = AWSManager.Instance.GetCognitoId();
        
        update.shard = _shard;
        update.country = TTNativeUtils.Instance.GetLocaleInfo().Region;
        update.tier = maxRegionUnlocked;
        update.racesRun = horse.stats.starts;
        update.epochTime = new TTDateTime(System.DateTime.UtcNow).UnixTime;
        update.score = score;
        // Metadata travels as a JSON string; fromRawEntry deserializes it back into Metadata for
        // every entry.
        update.metadata = JsonConvert.SerializeObject(meta);
        scoreUpdates.Add(update);

        Service.PostScores(scoreUpdates, (response) =>
        {
            List<Leaderboard> leaderboards = fromRawLeaderboards(response.leaderboards);
            // Same caching rule as GetLeaderboards: only a non-empty result replaces the cache.
            if(leaderboards != null && leaderboards.Count > 0){
                _localCache = new LeaderboardCached(TTDateTime.Now,leaderboards);
            }
            if(cb != null){
                callbackWithDictionaries(leaderboards, cb);
            }
        },
        () => 
        {
            Logger.Error("Failure when attempting to post score!");
            // Hands the unsent score back to the caller.
            if(failCallback != null){
                failCallback(score);
            }
        });
    }

    /// <summary>
    /// Splits boards by isForCurrentWeek into current-week and previous-week dictionaries keyed by
    /// type. Each type may appear only once per group, because Dictionary.Add throws on a repeated
    /// key.
    /// </summary>
    private static void callbackWithDictionaries(List<Leaderboard> leaderboards, Action<Dictionary<LeaderboardType, Leaderboard>, Dictionary<LeaderboardType, Leaderboard>> cb) {
        var currentWeek = new Dictionary<LeaderboardType, Leaderboard>();
        var lastWeek = new Dictionary<LeaderboardType, Leaderboard>();
        foreach(Leaderboard l in leaderboards){
            if(l.isForCurrentWeek){
                currentWeek.Add(l.type,l);
            }else{
                lastWeek.Add(l.type,l);
            }
        }
        // Exceptions from the caller's callback are logged here and do not reach the service
        // response handler that invoked this method.
        try{
            cb(currentWeek,lastWeek);  
        }catch (Exception e){
            Logger.Error("Exception thrown in callback function");
            Logger.Exception(e);
        }
    }

    static List<Leaderboard> fromRawLeaderboards(List<TTWebServices.Leaderboard.Leaderboard>rawLeaderboards)
    {
        List<Leaderboard> leaderboards = new List<Leaderboard>();

        // The first pass finds the newest period; with an empty list it stays 0 and nothing is
        // added.
        long largestPeriodId = 0;
        foreach (TTWebServices.Leaderboard.Leaderboard l in rawLeaderboards)
        {
            largestPeriodId = Math.Max(largestPeriodId,l.periodId);
        }
        foreach (TTWebServices.Leaderboard.Leaderboard l in rawLeaderboards)
        {
            Leaderboard leaderboard = new Leaderboard();

            // Dense ranking that assumes entries arrive in descending score order. For scores 500,
            // 500, 300: 500 < MaxValue gives rank 1, the second 500 is not below 500 so it also
            // gets rank 1, and 300 < 500 gives rank 2.
            int rank = 0;
            long lastValue = Int64.MaxValue;
            foreach (TTWebServices.Leaderboard.LeaderboardEntry e in l.entries)
            {
                try
                {
                    if (e.score < lastValue)
                    {
                        // don't increment ranks between ties
                        rank += 1;
                    }

                    lastValue = e.score;

                    // If this throws, for example on malformed metadata JSON, the entry is logged
                    // and skipped; rank and lastValue have already been updated for it.
                    LeaderboardEntry newE = fromRawEntry(e, rank);
                    leaderboard.entries.Add(newE);
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex);
                }
            }   

            if(l.ownRecord != null){
                leaderboard.ownScore = l.ownRecord.score;
            }

            // A continue inside this switch moves to the next raw board, so rejected boards are
            // never added.
            switch (l.leaderboardType)
            {
                case "shard":
                    leaderboard.type = LeaderboardType.Global;
                    if(l.shard != _shard)
                    {
                        Logger.Error("Got an unexpected leaderboard shard: " + l.shard);
                        continue;
                    }
                    break;
                case "region":
                    leaderboard.type = LeaderboardType.Region;
                    leaderboard.region = l.division;
                    break;
                case "cohort":
                    leaderboard.type = LeaderboardType.League;
                    break;
                default:
                {
                    Logger.Error("Got an unexpected leaderboard type: " + l.leaderboardType);
                    continue;
                }
            }
            // Keeps the newest period as the current week and the one before it as last week. With
            // a largest period of 12, period 12 is current, 11 is last week, and 10 is below 11,
            // so it is logged and dropped.
            if(l.periodId == largestPeriodId){
                leaderboard.isForCurrentWeek = true;
            }else if(l.periodId < largestPeriodId - 1){
                Logger.Warning(string.Format("Received a leaderboard that was {0} periods old.  Ignoring.",largestPeriodId-l.periodId));
                continue;
            }
            leaderboard.periodExpiration = TTDateTime.FromUnixTime(l.expiration);
            leaderboard.season = l.periodId;
            leaderboard.prizesAwarded = l.prizesAwarded;
            // Prizes are read by position: index 0 is first, 1 is second, 2 is third.
            leaderboard.firstPrize = fromRawPrizes(0, l.prizes);
            leaderboard.secondPrize = fromRawPrizes(1, l.prizes);
            leaderboard.thirdPrize = fromRawPrizes(2, l.prizes);
            
            leaderboards.Add(leaderboard);
        }
        
        return leaderboards;
    }

    static LeaderboardEntry fromRawEntry(TTWebServices.Leaderboard.LeaderboardEntry rawEntry, int rank)
    {
        LeaderboardEntry entry = new LeaderboardEntry();
        entry.score = rawEntry.score;
        entry.isOwnEntry = rawEntry.isOwnEntry;
        // Parses the metadata JSON written by ReportScore; a parse failure propagates to the catch
        // in fromRawLeaderboards.
        entry.metadata = JsonConvert.DeserializeObject<Metadata>(rawEntry.metadata);
        entry.rank = rank;
        entry.countryCode = rawEntry.country;
        return entry;
    }

    /// <summary>
    /// A prize index past the end of the list, or a missing cash or premium key, leaves that amount
    /// at 0.
    /// </summary>
    static Prize fromRawPrizes(int index, List<Dictionary<string, long>> prizes)
    {
        Prize p = new Prize();
        if (prizes.Count > index)
        {
            Dictionary<string, long> prizeDict = prizes[index];
            if (prizeDict.ContainsKey("cash"))
            {
                p.cash = prizeDict["cash"];
            }
            if(prizeDict.ContainsKey("premium")){
                p.premium = prizeDict["premium"];
            }
        }
        return p;
    }

}
