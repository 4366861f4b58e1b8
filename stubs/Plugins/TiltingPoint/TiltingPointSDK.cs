// Stand-in for the Tilting Point SDK: calls are logged and every Android permission is granted.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;

namespace TiltingPoint
{
	public class PermissionsRequestResult
	{
		public string Permission;
		public TPNativePermissions.PermissionStatus Status;
		public bool NeverAskAgain;
	}

	public class TiltingPointSDK
	{
		public static TiltingPointSDK Instance { get; } = new TiltingPointSDK();

		public event Action<List<PermissionsRequestResult>> OnAndroidPermissionCallback;

		TiltingPointSDK()
		{
			Engine.Resetting += () => OnAndroidPermissionCallback = null;
		}

		public TPNativePermissions.StatusResponse GetAndroidPermissionStatus(string permission)
		{
			// The permission name is ignored, and no device state is read.
			return TPNativePermissions.StatusResponse.Granted;
		}

		public void GotoAppSettings()
		{
			Debug.Log("[TiltingPoint] GotoAppSettings");
		}

		public void RequestAndroidPermissions(string[] permissions)
		{
			Debug.Log("[TiltingPoint] RequestAndroidPermissions " + string.Join(", ", permissions));
			// No system prompt appears. Each requested name comes back Granted with NeverAskAgain
			// false, delivered at the next Engine.Step.
			var results = permissions.Select(p => new PermissionsRequestResult { Permission = p, Status = TPNativePermissions.PermissionStatus.Granted }).ToList();
			Engine.RunOnMainThread(() => OnAndroidPermissionCallback?.Invoke(results));
		}
	}
}
