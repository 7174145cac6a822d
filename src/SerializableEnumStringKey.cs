/*
 * Serializable pair of a StringKey value and its string form, with the string exposed through
 * Value.
 */
using System;
using UnityEngine;

[Serializable]
public struct SerializableEnumStringKey
{
    [SerializeField]
    private string m_EnumValueAsString;
    [SerializeField]
    private StringKey m_EnumValue;

    public string Value
    {
        get
        {
            // A null string reads as empty. The setter leaves m_EnumValue unchanged.
            return m_EnumValueAsString != null
                ? m_EnumValueAsString
                : string.Empty;
        }
        set
        {
            m_EnumValueAsString = value;
        }
    }

    
}
