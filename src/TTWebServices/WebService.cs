/*
 * Sends one action to a named service and unwraps the answer. The request is wrapped in an
 * envelope of action and payload, posted to the base URL plus the service name, with the user id
 * in a header. The reply envelope's error type decides between the error callback and converting
 * its payload to the answer type. Every failure, local or remote, ends in errorCb, which must
 * therefore be non-null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace TTWebServices
{
    // Calls an action of one of the game's services; the service's address comes from PHOTOFINISH_WEB_URL.
    public static class WebService
    {
        public static void Call<Q, A>(string service, string action, Q request, Action<A> cb, Action<string, string> errorCb)
        {
            // Read on every call, so a change to the variable takes effect on the next request.
            string baseUrl = Environment.GetEnvironmentVariable("PHOTOFINISH_WEB_URL");
            if (String.IsNullOrEmpty(baseUrl))
            {
                // Fails at once, before any request is made, so errorCb runs synchronously inside
                // Call.
                errorCb(ErrorTypes.SYSTEM, "No web service address is set");
                return;
            }

            Request envelope = new Request();
            envelope.action = action;
            envelope.payload = request;
            // Serialization exceptions, for example from a null Required.Always field, propagate
            // to the caller instead of reaching errorCb.
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(envelope));

            // The caller is known by its identity, as the requests of some actions do not carry it.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // A null identity is sent as an empty header value.
            headers["X-User-Id"] = AWSManager.Instance.GetCognitoId() ?? String.Empty;

            // TrimEnd leaves exactly one slash before the service name, however many the base
            // address ends with. No retry count is passed, so a failed post is not retried.
            TTWebApi.Call<Response>(baseUrl.TrimEnd('/') + "/" + service, body, headers, (Response response) =>
            {
                // The comparison is by string value and case-sensitive. A reply without an
                // errorType field never gets here, because TTWebApi then reports it as
                // unreachable.
                if (response.errorType != ErrorTypes.SUCCESS)
                {
                    errorCb(response.errorType, response.errorMessage);
                    return;
                }
                A answer;
                try
                {
                    // If the payload does not fit A, for example because a required field is
                    // missing, the error becomes a SYSTEM error with the exception text.
                    answer = response.payload.ToObject<A>();
                }
                catch (Exception e)
                {
                    errorCb(ErrorTypes.SYSTEM, e.Message);
                    return;
                }
                // With no success callback, the converted answer is discarded.
                if (cb != null)
                {
                    cb(answer);
                }
            }, () => errorCb(ErrorTypes.SYSTEM, "The web service could not be reached"));
        }
    }

    class Request
    {
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public string action;

        /// <summary>
        /// Typed as object, so it is serialized by its runtime type and that type's attributes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public object payload;
    }

    class Response
    {
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public string errorType;

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public string errorMessage;

        /// <summary>
        /// Required.Always rejects a null payload, so even actions with empty answers need an
        /// object here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public Newtonsoft.Json.Linq.JObject payload;
    }
}
