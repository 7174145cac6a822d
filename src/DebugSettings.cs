using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class DebugSettings : ScriptableObject
{
    public List<LoggerLogType> logRestrictions = new List<LoggerLogType>();
    public List<LoggerLogType> logRestrictionsProd = new List<LoggerLogType>();

    public List<LoggerLogType> LogRestrictions
    {
        get { return logRestrictionsProd; }
    }

}
