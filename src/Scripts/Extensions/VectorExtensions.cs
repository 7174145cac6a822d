using UnityEngine;

namespace Scripts.Extensions
{
    public static class VectorExtensions
    {
        /// <summary>
        /// A copy with z replaced.
        /// </summary>
        public static Vector3 SetZ(this Vector3 _vector, float _z)
        {
            return new Vector3(_vector.x, _vector.y, _z);
        }
    }
}
