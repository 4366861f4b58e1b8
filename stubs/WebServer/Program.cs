// Stand-in for the game's web service: the leaderboard, awards and tapjoy actions, kept in memory.
// Usage: WebServer --urls http://127.0.0.1:PORT [--state FILE]
// FILE (JSON) can hold what the service already has: {"scores":[{userId, periodsAgo, country, tier, score, metadata}],
// "awards":[{userId, type, id, awards:{cash, premium}, metadata}], "pendingRewards":[{userId, id, currency, amount}]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

static class WebServer
{
	const long SeasonSeconds = 7 * 24 * 3600;
	const int MaxEntries = 50;
	static readonly object Gate = new object();
	static readonly List<JsonObject> Scores = new List<JsonObject>();
	static readonly List<JsonObject> Awards = new List<JsonObject>();
	static readonly List<JsonObject> PendingRewards = new List<JsonObject>();

	static void Main(string[] args)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		string state = builder.Configuration["state"];
		if (!string.IsNullOrEmpty(state))
		{
			Load(JsonNode.Parse(File.ReadAllText(state)).AsObject());
		}
		WebApplication app = builder.Build();
		app.MapPost("/leaderboard", (HttpContext c) => Serve(c, Leaderboard));
		app.MapPost("/awards", (HttpContext c) => Serve(c, AwardsAction));
		app.MapPost("/tapjoy", (HttpContext c) => Serve(c, Tapjoy));
		app.Run();
	}

	static void Load(JsonObject state)
	{
		long period = CurrentPeriod();
		foreach (JsonObject score in List(state, "scores"))
		{
			score["periodId"] = period - ((long?)score["periodsAgo"] ?? 0);
			score["country"] = ((string)score["country"] ?? "US").ToUpperInvariant();
			Scores.Add(score);
		}
		Awards.AddRange(List(state, "awards"));
		PendingRewards.AddRange(List(state, "pendingRewards"));
	}

	static IEnumerable<JsonObject> List(JsonObject o, string key)
	{
		return o[key] is JsonArray a ? a.Select(n => n.DeepClone().AsObject()) : Enumerable.Empty<JsonObject>();
	}

	// The envelope {action, payload} answers {errorType, errorMessage, payload}.
	static async Task Serve(HttpContext context, Func<string, JsonObject, string, JsonObject> action)
	{
		JsonObject answer;
		try
		{
			JsonObject request = (await JsonNode.ParseAsync(context.Request.Body)).AsObject();
			string user = context.Request.Headers["X-User-Id"].ToString();
			lock (Gate)
			{
				JsonObject payload = action((string)request["action"], request["payload"] as JsonObject ?? new JsonObject(), user);
				answer = payload == null ? Error("INVALID_ACTION", "unknown action " + request["action"]) : Reply("SUCCESS", "", payload);
			}
		}
		catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
		{
			answer = Error("INVALID_REQUEST", e.Message);
		}
		context.Response.ContentType = "application/json";
		await context.Response.WriteAsync(answer.ToJsonString());
	}

	static JsonObject Reply(string errorType, string errorMessage, JsonObject payload)
	{
		return new JsonObject { ["errorType"] = errorType, ["errorMessage"] = errorMessage, ["payload"] = payload };
	}

	static JsonObject Error(string errorType, string errorMessage)
	{
		return Reply(errorType, errorMessage, new JsonObject());
	}

	static long Now()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	static long CurrentPeriod()
	{
		return Now() / SeasonSeconds;
	}

	static JsonObject Leaderboard(string action, JsonObject payload, string user)
	{
		switch (action)
		{
			case "postscores":
				foreach (JsonObject update in payload["scores"].AsArray().Select(n => n.AsObject()))
				{
					user = Required(update, "userId");
					AddScore(update);
				}
				return Boards(user);
			case "getleaderboards":
				return Boards(Required(payload, "userId"));
		}
		return null;
	}

	// A season's score is the sum of the scores posted in it; the last post gives the country, tier and look.
	static void AddScore(JsonObject update)
	{
		long period = CurrentPeriod();
		JsonObject record = Scores.FirstOrDefault(s => (long)s["periodId"] == period && (string)s["userId"] == (string)update["userId"]);
		if (record == null)
		{
			record = new JsonObject { ["userId"] = (string)update["userId"], ["periodId"] = period, ["score"] = 0L };
			Scores.Add(record);
		}
		record["score"] = (long)record["score"] + (long)update["score"];
		record["country"] = Required(update, "country").ToUpperInvariant();
		record["tier"] = (long)update["tier"];
		record["metadata"] = (string)update["metadata"];
	}

	static string Required(JsonObject o, string key)
	{
		string value = (string)o[key];
		if (string.IsNullOrEmpty(value))
		{
			throw new FormatException(key + " missing");
		}
		return value;
	}

	// Six boards: global (the shard), the player's region (division = country) and league (cohort = same tier),
	// for the live season and the one before.
	static JsonObject Boards(string user)
	{
		JsonArray boards = new JsonArray();
		long current = CurrentPeriod();
		foreach (long period in new[] { current, current - 1 })
		{
			List<JsonObject> season = Scores.Where(s => (long)s["periodId"] == period).ToList();
			JsonObject own = season.FirstOrDefault(s => (string)s["userId"] == user);
			string country = own != null ? (string)own["country"] : "US";
			boards.Add(Board("shard", null, season, user, period, current, new long[] { 50000, 50, 25000, 25, 10000, 10 }));
			boards.Add(Board("region", country, season.Where(s => (string)s["country"] == country), user, period, current, new long[] { 20000, 20, 10000, 10, 5000, 5 }));
			boards.Add(Board("cohort", null, season.Where(s => own != null && (long)s["tier"] == (long)own["tier"]), user, period, current, new long[] { 10000, 10, 5000, 5, 2500, 2 }));
		}
		return new JsonObject { ["leaderboards"] = boards };
	}

	static JsonObject Board(string type, string division, IEnumerable<JsonObject> scores, string user, long period, long current, long[] prizes)
	{
		JsonArray entries = new JsonArray();
		JsonObject ownRecord = null;
		foreach (JsonObject s in scores.OrderByDescending(s => (long)s["score"]).Take(MaxEntries))
		{
			entries.Add(Entry(s, user));
		}
		JsonObject own = scores.FirstOrDefault(s => (string)s["userId"] == user);
		if (own != null)
		{
			ownRecord = Entry(own, user);
		}
		JsonArray prizeList = new JsonArray();
		for (int i = 0; i < prizes.Length; i += 2)
		{
			prizeList.Add(new JsonObject { ["cash"] = prizes[i], ["premium"] = prizes[i + 1] });
		}
		return new JsonObject
		{
			["shard"] = 1, ["leaderboardType"] = type, ["division"] = division, ["ownRecord"] = ownRecord,
			["expiration"] = (period + 1) * SeasonSeconds, ["prizesAwarded"] = period < current, ["prizes"] = prizeList,
			["periodId"] = period, ["entries"] = entries
		};
	}

	static JsonObject Entry(JsonObject s, string user)
	{
		return new JsonObject
		{
			["score"] = (long)s["score"], ["isOwnEntry"] = (string)s["userId"] == user,
			["country"] = (string)s["country"], ["metadata"] = (string)s["metadata"]
		};
	}

	static JsonObject AwardsAction(string action, JsonObject payload, string user)
	{
		user = Required(payload, "userId");
		switch (action)
		{
			case "getpendingawards":
				JsonArray awards = new JsonArray();
				foreach (JsonObject a in Awards.Where(a => (string)a["userId"] == user && a["claimed"] == null))
				{
					awards.Add(new JsonObject { ["type"] = (string)a["type"], ["id"] = (string)a["id"], ["awards"] = a["awards"].DeepClone(), ["metadata"] = (string)a["metadata"] });
				}
				return new JsonObject { ["awards"] = awards };
			case "claimawards":
				Claim(Awards, user, payload["awardIds"]);
				return new JsonObject();
		}
		return null;
	}

	// The caller is known by the header, as these requests carry no user id.
	static JsonObject Tapjoy(string action, JsonObject payload, string user)
	{
		switch (action)
		{
			case "getpendingrewards":
				JsonArray rewards = new JsonArray();
				foreach (JsonObject r in PendingRewards.Where(r => (string)r["userId"] == user && r["claimed"] == null))
				{
					rewards.Add(new JsonObject { ["id"] = (string)r["id"], ["currency"] = (string)r["currency"], ["amount"] = (long)r["amount"] });
				}
				return new JsonObject { ["pendingRewards"] = rewards };
			case "markrewardsclaimed":
				Claim(PendingRewards, user, payload["rewardIds"]);
				return new JsonObject();
		}
		return null;
	}

	static void Claim(List<JsonObject> items, string user, JsonNode ids)
	{
		HashSet<string> claimed = new HashSet<string>(ids.AsArray().Select(n => (string)n));
		foreach (JsonObject item in items.Where(i => (string)i["userId"] == user && claimed.Contains((string)i["id"])))
		{
			item["claimed"] = true;
		}
	}
}
