/*
 * Static logging shortcuts that pass messages and format arguments straight to Unity's Debug log,
 * warning and error calls. WriteLine, which execute uses for its results, logs as plain info.
 */
using UnityEngine;

public partial class GameConsole
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogFormat(string format, params object[] args)
    {
        Debug.LogFormat(format, args);
    }

    public static void LogWarningFormat(string format, params object[] args)
    {
        Debug.LogWarningFormat(format, args);
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        Debug.LogErrorFormat(format, args);
    }

    public static void WriteLine(string line)
    {
        Debug.Log(line);
    }
}
