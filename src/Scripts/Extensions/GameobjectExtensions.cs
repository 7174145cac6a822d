/*
 * Returns the component of type T already on the game object and adds one only when GetComponent
 * finds none, so repeated calls never add duplicates.
 */
using UnityEngine;

namespace Scripts.Extensions
{
    public static class GameobjectExtensions
    {
        public static T GetOrCreateComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    }
}
