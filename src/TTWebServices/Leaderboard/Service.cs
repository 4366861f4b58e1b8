/*
 * Client for the leaderboard service. The public methods build a request body from their arguments
 * and pass it, with an action name, to the private Call. That method forwards the request to
 * WebService.Call under "leaderboard", logs the action and error type on failure, and runs the
 * optional error callback.
 */
using System;
using System.Collections.Generic;

namespace TTWebServices.Leaderboard
{
    public class Service
    {

        private class Actions
        {

            public static readonly string PostScores = "postscores";
            public static readonly string GetLeaderboards = "getleaderboards";
        }

        public static void GetLeaderboards(
            string userId,
            long shard,
            string country,
            Action<GetLeaderboardsResponse> cb = null,
            Action errorCb = null
        )
        {

            // A null userId or country fails serialization because both fields are
            // Required.Always, and the exception comes out of this call rather than through
            // errorCb.
            GetLeaderboardsRequest request = new GetLeaderboardsRequest();
            request.userId = userId;
            request.shard = shard;
            request.country = country;

            Call<GetLeaderboardsRequest, GetLeaderboardsResponse>(
                Actions.GetLeaderboards,
                request,
                cb,
                errorCb
            );
        }

        public static void PostScores(
            List<ScoreUpdate> scores,
            Action<PostScoresResponse> cb = null,
            Action errorCb = null
        ){

            PostScoresRequest request = new PostScoresRequest();
            // The list is sent as given, not copied; an empty list is valid, while a null list
            // fails serialization.
            request.scores = scores;

            Call<PostScoresRequest, PostScoresResponse>(
                Actions.PostScores,
                request,
                cb,
                errorCb
            );
        }

        private static void Call<Q,A>(
            string action,
            Q request,
            Action<A> cb = null,
            Action errorCb = null
        )
        {

            // The error message from WebService is dropped, and only the error type is logged.
            WebService.Call<Q,A>("leaderboard", action, request, cb, (errorType, errorMessage) =>
            {

                Logger.Error("Could not " + action + ": " + errorType);
                if (errorCb != null)
                {

                    errorCb();
                }

            });

        }
    }
}
