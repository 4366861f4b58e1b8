/*
 * Sends app events as GET requests to a fixed event endpoint. Initialize stores the client app
 * name in a static field that every later report reads, so it must run first, or client_app is
 * sent as null. ReportLaunch and ReportEngagement hand an event type and optional extra arguments
 * to ReportEvent, which merges them into the base query, builds the URL and logs success or
 * failure.
 */
using System;
using System.Collections.Generic;

public class PlunderLeague
{
    /// <summary>
    /// The body is never read; only whether the request succeeded matters.
    /// </summary>
    private class Response
    {
    }

    private static string CLIENT_APP;
    private static readonly string PLUNDERLEAGUE_EVENT_URL = "https://e.meedmobile.com/api/event";

    public static void Initialize(string clientApp)
    {
        CLIENT_APP = clientApp;
    }

    public static void ReportLaunch()
    {
        ReportEvent("launch");
    }

    public static void ReportEngagement(long score)
    {
        const string engagementName = "leaderboard_earnings";
        const string engagementKey = "name";
        Dictionary<string, string> args = new Dictionary<string, string>{
            {engagementKey, engagementName},
            {"value01", score.ToString()}
        };
        ReportEvent("engagement", args);
    }

    private static void ReportEvent(string eventType, Dictionary<string, string> args = null)
    {
        Dictionary<string, string> queryParameters = new Dictionary<string, string> {
            {"type", eventType},
            {"client_app", CLIENT_APP},
            {"ip_address", TTNativeUtils.Instance.GetIpAddress()}
        };
        if (args != null)
        {
            foreach (var pair in args)
            {
                // The indexer lets an extra argument overwrite a base key such as type, where Add
                // would throw on the duplicate.
                queryParameters[pair.Key] = pair.Value;
            }
        }
        TTWebApi.Get<Response>(BuildUrl(PLUNDERLEAGUE_EVENT_URL, queryParameters), (r) =>
        {
            Logger.Debug("Successfully reported " + eventType + " to Plunder League");
        }, () =>
        {
            Logger.Error("Failed to report " + eventType + " to Plunder League");
        });
    }

    private static string BuildUrl(string url, Dictionary<string, string> queryParams, bool encodeQueryParams = true)
    {
        if (queryParams.Count > 0 && !url.EndsWith("?"))
        {
            url += "?";
        }

        int numAdded = 0;
        foreach (KeyValuePair<string, string> pair in queryParams)
        {
            if (encodeQueryParams)
            {
                url += UnityEngine.WWW.EscapeURL(pair.Key) + "=" + UnityEngine.WWW.EscapeURL(pair.Value);
            }
            else
            {
                url += pair.Key + "=" + pair.Value;
            }

            numAdded++;

            // With three pairs, "&" is added after the first and second only, giving
            // "?a=1&b=2&c=3" with no trailing separator.
            if (numAdded < queryParams.Count)
            {
                url += "&";
            }
        }

        return url;
    }
}
