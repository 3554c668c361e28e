/*
 * Forwards to Unity's Debug log: a failed Assert logs an error, with the message when one is
 * given, and does not throw, so execution goes on; LogDebug logs at the same level as Log.
 */
using UnityEngine;

public static class DebugEx
{
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            Debug.LogError("Assertion failed!");
        }
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError("Assertion failed: " + message);
        }
    }

    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogDebug(object message)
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
}
