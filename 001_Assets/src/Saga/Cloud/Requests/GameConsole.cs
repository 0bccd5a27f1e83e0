using UnityEngine;

public static class GameConsole
{
	public static void Log(string message) { Debug.Log(message); }
	public static void LogFormat(string format, params object[] args) { Debug.LogFormat(format, args); }
	public static void LogWarning(string message) { Debug.LogWarning(message); }
	public static void LogWarningFormat(string format, params object[] args) { Debug.LogWarningFormat(format, args); }
	public static void LogError(string message) { Debug.LogError(message); }
	public static void LogErrorFormat(string format, params object[] args) { Debug.LogErrorFormat(format, args); }
	public static void WriteLine(string message) { Debug.Log(message); }
}
