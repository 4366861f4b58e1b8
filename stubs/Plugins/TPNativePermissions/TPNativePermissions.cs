// Stand-in for Tilting Point's native permissions: the only answer is Granted.
namespace TiltingPoint
{
	public static class TPNativePermissions
	{
		public enum PermissionStatus { Granted }
		public enum StatusResponse { Granted }
	}
}
