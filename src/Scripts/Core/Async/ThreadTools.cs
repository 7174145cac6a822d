/*
 * Lets any thread hand work to the ThreadToolsHelper singleton, whose Update runs it later on
 * Unity's main thread; the helper can also start coroutines. The helper is resolved once, in the
 * static constructor. The generic overloads wrap their arguments in a closure, so the arguments
 * are captured at the moment of queueing.
 */
using Scripts.Core.Types;
using System;
using System.Collections;
using UnityEngine;

namespace Scripts.Core.Async
{
    public static class ThreadTools
    {
        private static readonly ThreadToolsHelper Helper;

        static ThreadTools()
        {
            Helper = SingletonMonoBehaviour<ThreadToolsHelper>.Instance;
        }

        /// <summary>
        /// Calling this runs the static constructor, so the helper is resolved now rather than on
        /// the first queued call; the empty action itself does nothing.
        /// </summary>
        public static void Initialize()
        {
            SingletonMonoBehaviour<ThreadToolsHelper>.Instance.Add(delegate
            {
            });
        }

        public static void StartCoroutine(IEnumerator coroutine)
        {
            Helper.StartCoroutine(coroutine);
        }

        public static void InvokeInMainThread(this Action action)
        {
            Helper.Add(action);
        }
        public static void InvokeInMainThread<T>(this Action<T> action, T param)
        {
            var act = new Action(() => action.Invoke(param));
            Helper.Add(act);
        }
        public static void InvokeInMainThread<T1, T2>(this Action<T1, T2> action, T1 p1, T2 p2)
        {
            var act = new Action(() => action.Invoke(p1, p2));
            Helper.Add(act);
        }
        public static void InvokeInMainThread<T1, T2, T3>(this Action<T1, T2, T3> action, T1 p1, T2 p2, T3 p3)
        {
            var act = new Action(() => action.Invoke(p1, p2, p3));
            Helper.Add(act);
        }
        public static void InvokeInMainThread<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            var act = new Action(() => action.Invoke(p1, p2, p3, p4));
            Helper.Add(act);
        }
    }
}
