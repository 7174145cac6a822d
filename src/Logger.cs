using UnityEngine;

/// <summary>
/// Game log. Every message goes to UnityEngine.Debug; typed messages are prefixed with their
/// LoggerLogType, and the LogMode picks Log, LogWarning or LogError.
/// </summary>
public static class Logger
{
    public static void Log(params object[] _message)
    {
        Debug.Log(Join(_message));
    }

    public static void Log(LogMode _mode, LoggerLogType _type, params object[] _message)
    {
        string text = "[" + _type + "] " + Join(_message);
        switch (_mode)
        {
            case LogMode.Error:
                Debug.LogError(text);
                break;
            case LogMode.Warning:
                Debug.LogWarning(text);
                break;
            default:
                Debug.Log(text);
                break;
        }
    }

    public static void LogError(params object[] _message)
    {
        Debug.LogError(Join(_message));
    }

    public static void LogWarning(params object[] _message)
    {
        Debug.LogWarning(Join(_message));
    }

    /// <summary>
    /// Parts are joined with spaces; a null part prints as empty.
    /// </summary>
    private static string Join(object[] _message)
    {
        return _message == null ? string.Empty : string.Join(" ", _message);
    }
}
