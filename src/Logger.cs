using UnityEngine;

/// <summary>
/// The game's error log, written to Unity's console. The tag, where given, goes before the
/// message in brackets.
/// </summary>
public static class Logger
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    public static void LogError(string message, string tag)
    {
        Debug.LogError("[" + tag + "] " + message);
    }

    public static void LogError(string message, Object context)
    {
        Debug.LogError(message, context);
    }

    public static void LogError(string message, object tag, Object context)
    {
        Debug.LogError(tag == null ? message : "[" + tag + "] " + message, context);
    }
}
