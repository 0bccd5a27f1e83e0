// Stand-in for UnityEngine.PlayerPrefs.DeleteKey (used by the project's UserPrefs).
namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		public static void DeleteKey(string key) { Prefs.Remove(key); }
	}
}
