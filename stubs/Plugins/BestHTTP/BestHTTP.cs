// Stand-in for BestHTTP: a request goes out through HttpClient on a background task and calls back on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityStandIn;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Post }

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPResponse
	{
		readonly byte[] data;
		readonly int statusCode;
		internal HTTPResponse(byte[] data, int statusCode) { this.data = data; this.statusCode = statusCode; }
		public string DataAsText { get { return Encoding.UTF8.GetString(data); } }
		public bool IsSuccess { get { return (statusCode >= 200 && statusCode < 300) || statusCode == 304; } }
	}

	public class HTTPRequest
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly Uri uri;
		readonly HTTPMethods method;
		readonly OnRequestFinishedDelegate callback;
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			method = methodType;
			this.callback = callback;
		}

		public byte[] RawData { get; set; }
		public HTTPRequestStates State { get; private set; }
		public Exception Exception { get; private set; }

		public void AddHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Queued;
			Exception = null;
			// The request goes out at once on the thread pool, with none of BestHTTP's request
			// queue, connection limits or response cache.
			Task.Run(async () =>
			{
				HTTPResponse response = null;
				HTTPRequestStates state = HTTPRequestStates.Finished;
				Exception error = null;
				try
				{
					using (var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri))
					{
						if (RawData != null) message.Content = new ByteArrayContent(RawData);
						// A header that HttpClient will not take on the request goes onto the
						// body's headers; with no RawData it is dropped. BestHTTP writes every
						// header it is given.
						foreach (var header in headers)
							if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
								message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
						using (var reply = await client.SendAsync(message))
							response = new HTTPResponse(await reply.Content.ReadAsByteArrayAsync(), (int)reply.StatusCode);
					}
				}
				catch (TaskCanceledException e) { state = HTTPRequestStates.TimedOut; error = e; }
				catch (Exception e) { state = HTTPRequestStates.Error; error = e; }
				Engine.RunOnMainThread(() =>
				{
					State = state;
					Exception = error;
					callback?.Invoke(this, response);
				});
			});
			return this;
		}
	}
}
