using UnityEngine;

namespace Scripts.Tools
{
    public static class FloatExtensions
    {
        /// <summary>
        /// Mathf.RoundToInt: halves go to the even number.
        /// </summary>
        public static int RoundToInt(this float _value)
        {
            return Mathf.RoundToInt(_value);
        }
    }
}
