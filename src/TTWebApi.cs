using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;

// This is sort of neat - these functions grab the raw bytes of the request/response
// and deserialize based on the bytes. Reason for this is to pass in objects that don't
// inherit from TTWebRequestObject/TTWebResponseObject (such as lists).
//
// This will cause issues if the object type passed in doesn't match the object type
// being posted or returned from the server and could cause serious runtime exceptions.
//
// For safety, all of our objects should implement TTWebRequestObject/TTWebResponseObject,
// and should be directly passed into Call<Q,A>.
public class TTWebApi
{
    // request: the object to be posted to the URL
    // successCallback: called if the web request returns 200 result.
    public static void Call<Q, A>(string url, Q requestObject, Action<A> successCallback, Action failureCallback, int numRetries = 0)
    {
        // Serialize object
        var requestJson = JsonConvert.SerializeObject(requestObject);

        // Turn serialized string into byte array
        var payload = System.Text.Encoding.UTF8.GetBytes(requestJson);

        // The JSON content type is set only here; the byte overload sends whatever headers it is
        // given.
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        Call<A>(url, payload, headers, successCallback, failureCallback, numRetries);
    }

    /// <summary>
    /// Sends payload as the body unchanged. Both callbacks are invoked without null checks, so both
    /// must be set.
    /// </summary>
    public static void Call<A>(
        string url,
        byte[] payload,
        IDictionary<string, string> headers,
        Action<A> successCallback,
        Action failureCallback,
        int numRetries = 0)
    {
        Logger.Debug("Making web post to " + url);

        // Create the POST request
        var uri = new Uri(url);
        var req = new HTTPRequest(
            uri, HTTPMethods.Post,
            (innerReq, innerResp) =>
            {
                // The callback runs after every send, whatever the outcome. A finished request
                // with a non-success status fails this test and takes the retry path, just like a
                // network failure.
                if (innerReq.State == HTTPRequestStates.Finished && innerResp.IsSuccess)
                {
                    Logger.Info("Request Finished Successfully!", "cyan");
                    Logger.Debug(string.Format("Received response: {0}", innerResp.DataAsText));
                    // A body that fails to deserialize, or that deserializes to null, reports
                    // failure with no retry.
                    A responseObject = default(A);
                    try
                    {
                        responseObject = JsonConvert.DeserializeObject<A>(innerResp.DataAsText);
                    }
                    catch (Exception e)
                    {
                        Logger.Exception(e);
                    }

                    if (responseObject == null)
                    {
                        failureCallback();
                    }
                    else
                    {
                        successCallback(responseObject);
                    }
                }
                else
                {
                    // A finished request with a non-success status matches no case here, so
                    // nothing is logged before the retry.
                    switch (innerReq.State)
                    {
                        // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                        case HTTPRequestStates.Error:
                            if (innerReq.Exception == null)
                            {
                                Logger.Error("Request Finished with Error!");
                            }
                            else
                            {
                                Logger.Exception(innerReq.Exception);
                            }
                            break;
                        // The request aborted, initiated by the user.
                        case HTTPRequestStates.Aborted:
                            Logger.Warning("Request Aborted!");
                            break;
                        // Connecting to the server is timed out.
                        case HTTPRequestStates.ConnectionTimedOut:
                            Logger.Error("Connection Timed Out!");
                            break;
                        // The request didn't finished in the given time.
                        case HTTPRequestStates.TimedOut:
                            Logger.Error("Processing the request Timed Out!");
                            break;
                    }

                    // numRetries is captured by this callback, so each resend of the same request
                    // uses one up. With 2, the request goes out at most three times.
                    if (numRetries > 0)
                    {
                        numRetries--;
                        innerReq.Send();
                    }
                    else
                    {
                        failureCallback();
                    }
                }
            });

        foreach (var kvp in headers)
        {
            req.AddHeader(kvp.Key, kvp.Value);
        }

        // Headers and body are set before Send, and the retries resend this same request object.
        req.RawData = payload;

        req.Send();
    }

    public static void Get<A>(
        string url,
        Action<A> successCallback,
        Action failureCallback,
        int numRetries = 0)
    {
        Logger.Debug("Making web get to " + url);

        // Create the GET request
        var uri = new Uri(url);
        // Handled the same way as the POST, but no body and no headers are added.
        var req = new HTTPRequest(
            uri, HTTPMethods.Get,
            (innerReq, innerResp) =>
            {
                if (innerReq.State == HTTPRequestStates.Finished && innerResp.IsSuccess)
                {
                    Logger.Info("Request Finished Successfully!", "cyan");
                    Logger.Debug(string.Format("Received response: {0}", innerResp.DataAsText));
                    A responseObject = default(A);
                    try
                    {
                        responseObject = JsonConvert.DeserializeObject<A>(innerResp.DataAsText);
                    }
                    catch (Exception e)
                    {
                        Logger.Exception(e);
                    }

                    if (responseObject == null)
                    {
                        failureCallback();
                    }
                    else
                    {
                        successCallback(responseObject);
                    }
                }
                else
                {
                    switch (innerReq.State)
                    {
                        // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                        case HTTPRequestStates.Error:
                            if (innerReq.Exception == null)
                            {
                                Logger.Error("Request Finished with Error!");
                            }
                            else
                            {
                                Logger.Exception(innerReq.Exception);
                            }
                            break;
                        // The request aborted, initiated by the user.
                        case HTTPRequestStates.Aborted:
                            Logger.Warning("Request Aborted!");
                            break;
                        // Connecting to the server is timed out.
                        case HTTPRequestStates.ConnectionTimedOut:
                            Logger.Error("Connection Timed Out!");
                            break;
                        // The request didn't finished in the given time.
                        case HTTPRequestStates.TimedOut:
                            Logger.Error("Processing the request Timed Out!");
                            break;
                    }

                    if (numRetries > 0)
                    {
                        numRetries--;
                        innerReq.Send();
                    }
                    else
                    {
                        failureCallback();
                    }
                }
            });

        req.Send();
    }
}
