using System;

namespace Scripts.Models.Settings.Restrictions
{
    [Serializable]
    public class LevelRestrictionModel
    {
        /// <summary>
        /// Must match an enum member name (any case) when used with the generic dictionary.
        /// </summary>
        public string ID; // string convert to enum
        public int UnlockAtLevel;
    }
}
