// Stand-in for Amazon SNS: endpoint and subscription ARNs are made from the inputs and handed back on the main thread.
using System;
using System.Security.Cryptography;
using System.Text;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.SimpleNotificationService.Model;
using UnityEngine;
using UnityStandIn;

namespace Amazon.SimpleNotificationService.Model
{
	public class CreatePlatformEndpointRequest
	{
		public string Token { get; set; }
		public string PlatformApplicationArn { get; set; }
	}

	public class CreatePlatformEndpointResponse
	{
		public string EndpointArn { get; internal set; }
	}

	public class SubscribeRequest
	{
		public string Endpoint { get; set; }
		public string Protocol { get; set; }
		public string TopicArn { get; set; }
	}

	public class SubscribeResponse
	{
		public string SubscriptionArn { get; internal set; }
	}

	public class UnsubscribeRequest
	{
		public string SubscriptionArn { get; set; }
	}

	public class UnsubscribeResponse { }
}

namespace Amazon.SimpleNotificationService
{
	public interface IAmazonSimpleNotificationService
	{
		void CreatePlatformEndpointAsync(CreatePlatformEndpointRequest request, AmazonServiceCallback<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> callback);
		void SubscribeAsync(SubscribeRequest request, AmazonServiceCallback<SubscribeRequest, SubscribeResponse> callback);
		void UnsubscribeAsync(string subscriptionArn, AmazonServiceCallback<UnsubscribeRequest, UnsubscribeResponse> callback);
	}

	public class AmazonSimpleNotificationServiceClient : IAmazonSimpleNotificationService
	{
		/// <summary>
		/// Credentials and region are ignored, and no call reaches SNS.
		/// </summary>
		public AmazonSimpleNotificationServiceClient(CognitoAWSCredentials credentials, RegionEndpoint region) { }

		// the same inputs always give the same id
		static string IdFrom(string text)
		{
			return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text ?? ""))).ToString("D");
		}

		static void Answer<TRequest, TResponse>(AmazonServiceCallback<TRequest, TResponse> callback, TRequest request, TResponse response)
		{
			Engine.RunOnMainThread(() => callback?.Invoke(new AmazonServiceResult<TRequest, TResponse>(request, response)));
		}

		public void CreatePlatformEndpointAsync(CreatePlatformEndpointRequest request, AmazonServiceCallback<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> callback)
		{
			// The ARN is built locally: an app ARN ending ":app/GCM/game" becomes one ending
			// ":endpoint/GCM/game/" followed by an id hashed from the token, where SNS would
			// create the endpoint itself.
			string arn = (request.PlatformApplicationArn ?? "").Replace(":app/", ":endpoint/") + "/" + IdFrom(request.Token);
			Debug.Log("[AWS] SNS CreatePlatformEndpoint " + arn);
			Answer(callback, request, new CreatePlatformEndpointResponse { EndpointArn = arn });
		}

		public void SubscribeAsync(SubscribeRequest request, AmazonServiceCallback<SubscribeRequest, SubscribeResponse> callback)
		{
			string arn = request.TopicArn + ":" + IdFrom(request.Endpoint + "|" + request.Protocol + "|" + request.TopicArn);
			Debug.Log("[AWS] SNS Subscribe " + arn);
			Answer(callback, request, new SubscribeResponse { SubscriptionArn = arn });
		}

		public void UnsubscribeAsync(string subscriptionArn, AmazonServiceCallback<UnsubscribeRequest, UnsubscribeResponse> callback)
		{
			// This only logs and answers; no subscription is removed.
			Debug.Log("[AWS] SNS Unsubscribe " + subscriptionArn);
			Answer(callback, new UnsubscribeRequest { SubscriptionArn = subscriptionArn }, new UnsubscribeResponse());
		}
	}
}
