using System;

namespace Scripts.Utils
{
    public static class EnumUtils
    {
        /// <summary>
        /// Parses a member name, ignoring case; an unknown name throws.
        /// </summary>
        public static T CastStringToEnum<T>(string _value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), _value, true);
        }
    }
}
