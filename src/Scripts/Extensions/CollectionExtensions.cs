/*
 * Returns a random element of an array or list, each equally likely, or default(T) when the
 * collection is null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scripts.Extensions
{
    public static class CollectionExtensions
    {
        public static T GetRandom<T>(this T[] array)
        {
            if (array == null || array.Length == 0)
            {
                return default(T);
            }
            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length - 1.
            return array.ElementAt(UnityEngine.Random.Range(0, array.Length));
        }

        public static T GetRandom<T>(this List<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            return list.ElementAt(UnityEngine.Random.Range(0, list.Count));
        }
    }
}
