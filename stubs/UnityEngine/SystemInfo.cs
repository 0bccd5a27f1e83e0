// Stand-in for UnityEngine.SystemInfo: the machine the player runs on.
namespace UnityEngine
{
	public static partial class SystemInfo
	{
		public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
		public static string deviceUniqueIdentifier { get { return System.Environment.MachineName; } }
	}
}
