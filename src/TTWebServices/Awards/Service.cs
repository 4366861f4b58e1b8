/*
 * Client for the awards service. Each public method passes its request, with an action name, to
 * the private Call, which forwards it to WebService.Call under the service name "awards". On
 * failure the action and error type are logged, the error message is dropped, and the optional
 * error callback runs.
 */
using System;

namespace TTWebServices.Awards
{
    public class Service
    {

        private class Actions
        {

            public static readonly string GetPendingAwards = "getpendingawards";
            public static readonly string ClaimAwards = "claimawards";
        }

        /// <summary>
        /// A null cb is allowed, and WebService then discards the successful answer.
        /// </summary>
        public static void GetPendingAwards(
            GetPendingAwardsRequest request,
            Action<GetPendingAwardsResponse> cb = null,
            Action errorCb = null
        )
        {

            Call<GetPendingAwardsRequest, GetPendingAwardsResponse>(
                Actions.GetPendingAwards,
                request,
                cb,
                errorCb
            );
        }

        public static void ClaimAwards(
            ClaimAwardsRequest request,
            Action<ClaimAwardsResponse> cb = null,
            Action errorCb = null
        )
        {

            Call<ClaimAwardsRequest, ClaimAwardsResponse>(
                Actions.ClaimAwards,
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

            // The wrapper reduces the two-string error to a parameterless callback, so callers
            // learn only that the action failed.
            WebService.Call<Q,A>("awards", action, request, cb, (errorType, errorMessage) =>
            {

                Logger.Error("Could not " + action + ": " + errorType);
                // The check lets callers leave errorCb out.
                if (errorCb != null)
                {

                    errorCb();
                }

            });
        }
    }
}
