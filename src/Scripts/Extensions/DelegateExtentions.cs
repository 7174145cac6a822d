/*
 * Invokes Action and Func delegates only when they are not null, so callers can fire optional
 * events without their own check. The Func versions return default(TResult), such as 0 or null,
 * when there is nothing to call. Because the delegate arrives as a parameter, it cannot change
 * between the null check and the call.
 */
using System;
using UnityEngine;

namespace Scripts.Extensions
{
    public static class DelegateExtentions
    {
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }
        public static void SafeInvoke<T>(this Action<T> action, T param)
        {
            if (action != null)
            {
                action(param);
            }
        }
        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 param1, T2 param2)
        {
            if (action != null)
            {
                action(param1, param2);
            }
        }
        public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3)
        {
            if (action != null)
            {
                action(param1, param2, param3);
            }
        }

        /// <summary>
        /// With no delegate, the caller cannot tell a missing handler from one that returned the
        /// default value.
        /// </summary>
        public static TResult SafeInvoke<TResult>(this Func<TResult> func)
        {
            if (func != null)
            {
                return func();
            }
            return default(TResult);
        }
        public static TResult SafeInvoke<T, TResult>(this Func<T, TResult> func, T param)
        {
            if (func != null)
            {
                return func(param);
            }
            return default(TResult);
        }
        public static TResult SafeInvoke<T1, T2, TResult>(this Func<T1, T2, TResult> func, T1 param1, T2 param2)
        {
            if (func != null)
            {
                return func(param1, param2);
            }
            return default(TResult);
        }
        public static TResult SafeInvoke<T1, T2, T3, TResult>(this Func<T1, T2, T3, TResult> func, T1 param1, T2 param2, T3 param3)
        {
            if (func != null)
            {
                return func(param1, param2, param3);
            }
            return default(TResult);
        }
    }
}
