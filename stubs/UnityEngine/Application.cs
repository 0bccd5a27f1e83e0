// Stand-in for UnityEngine.Application: level loading goes to Host (the host's scene loader); paths are local folders.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static partial class Application
	{
		static string dataFolder;

		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		/// <summary>The folder the program writes to (settable by the host and tests; by default under the system's temp folder).</summary>
		public static string persistentDataPath
		{
			get { if (dataFolder == null) dataFolder = Path.Combine(Path.GetTempPath(), "saga-data"); Directory.CreateDirectory(dataFolder); return dataFolder; }
			set { dataFolder = value; }
		}
		public static string dataPath { get { return Path.Combine(System.AppContext.BaseDirectory, "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		public static void LoadLevel(string name) { Host.RequestLevel(name, null); }
		public static void LoadLevel(int index) { LoadLevel(Host.Scenes[index]); }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Host.RequestLevel(name, op); return op; }

		/// <summary>Nothing leaves the process: the address is only logged.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}
}
