// Stand-in for the core of the AWS Mobile SDK for Unity: regions, the Unity initializer, async options and results.
using System;
using UnityEngine;

namespace Amazon
{
	public class RegionEndpoint
	{
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");
		public static readonly RegionEndpoint USWest2 = new RegionEndpoint("us-west-2");

		RegionEndpoint(string systemName) { SystemName = systemName; }

		public string SystemName { get; }

		public static RegionEndpoint GetBySystemName(string systemName)
		{
			if (systemName == USEast1.SystemName) return USEast1;
			if (systemName == USWest2.SystemName) return USWest2;
			return new RegionEndpoint(systemName);
		}

		public override string ToString() { return SystemName; }
	}

	public static class UnityInitializer
	{
		/// <summary>
		/// This stub only logs, whereas the SDK adds its initializer component to the object.
		/// </summary>
		public static void AttachToGameObject(GameObject gameObject)
		{
			Debug.Log("[AWS] UnityInitializer attached to " + gameObject.name);
		}
	}
}

namespace Amazon.Runtime
{
	public class AsyncOptions
	{
		public bool ExecuteCallbackOnMainThread { get; set; } = true;
	}

	public class AmazonServiceResult<TRequest, TResponse>
	{
		internal AmazonServiceResult(TRequest request, TResponse response) { Request = request; Response = response; }
		public TRequest Request { get; }
		public TResponse Response { get; }
		/// <summary>
		/// This is never set in this stub, so every result reads as a success; the SDK puts a
		/// failed call's exception here.
		/// </summary>
		public Exception Exception { get; }
	}

	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);
}
