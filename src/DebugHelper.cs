/*
 * The game's log: forwards messages to the engine's console.
 */
using UnityEngine;

/// <summary>
/// These helpers pass each message straight to the matching Debug call. The optional context object
/// lets the console highlight that object.
/// </summary>
public static class DebugHelper
{
    /// <summary>
    /// forceLog has no effect here; every call logs.
    /// </summary>
    public static void Log(object message, bool forceLog = false, Object context = null)
    {
        Debug.Log(message, context);
    }

    public static void LogWarning(string message, Object context = null)
    {
        Debug.LogWarning(message, context);
    }

    public static void LogError(string message, Object context = null)
    {
        Debug.LogError(message, context);
    }

    public static void LogException(System.Exception exception, Object context = null)
    {
        Debug.LogException(exception, context);
    }
}
