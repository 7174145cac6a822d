using System;
using UnityEngine;

/// <summary>
/// JSON through JsonUtility that reports failure instead of throwing.
/// </summary>
public static class SerializationUtils
{
    /// <summary>
    /// False for empty or unreadable JSON, and _result is then default.
    /// </summary>
    public static bool TryParse<T>(string _json, out T _result)
    {
        _result = default(T);
        if (string.IsNullOrEmpty(_json))
        {
            return false;
        }
        try
        {
            _result = JsonUtility.FromJson<T>(_json);
        }
        catch (Exception e)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, typeof(T).Name, e.Message);
            return false;
        }
        return _result != null;
    }

    /// <summary>
    /// Null when the value cannot be serialized.
    /// </summary>
    public static string TrySerialize<T>(T _value)
    {
        try
        {
            return JsonUtility.ToJson(_value);
        }
        catch (Exception e)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, typeof(T).Name, e.Message);
            return null;
        }
    }
}
