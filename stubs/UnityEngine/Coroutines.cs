// Stand-in for Unity's engine (UnityEngine): coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Engine keeps each started coroutine in one list, and StartCoroutine runs it at once up to
    /// its first yield. Step keeps a stack so that yielded enumerators run nested, and records
    /// whether the coroutine waits for a frame, scaled seconds, end of frame, another coroutine or
    /// an AsyncOperation. RunCoroutines then steps those that are Ready, stops those whose owner is
    /// destroyed or inactive, and drops finished ones.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_ResumeFrame;
        internal double m_ResumeTime;
        internal bool m_EndOfFrame;
        internal Coroutine m_WaitCoroutine;
        internal AsyncOperation m_WaitOperation;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_WaitUntil = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0) m_WaitUntil = Time.s_Realtime + waitTime;
                bool wait = Time.s_Realtime < m_WaitUntil - 1e-6;
                if (!wait) m_WaitUntil = -1;
                return wait;
            }
        }

        public override void Reset() => m_WaitUntil = -1;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        internal bool m_Done;
        internal Func<bool> m_Poll;
        private Action<AsyncOperation> m_Completed;

        /// <summary>
        /// This is stored but has no effect here, whereas in Unity setting it false holds a scene
        /// load at 0.9 progress until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public bool isDone
        {
            get
            {
                if (!m_Done && m_Poll != null && m_Poll()) Complete();
                return m_Done;
            }
        }

        public float progress => isDone ? 1f : m_Progress;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        internal void Complete()
        {
            if (m_Done) return;
            m_Done = true;
            m_Progress = 1f;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            c?.Invoke(this);
        }
    }

    public static partial class Engine
    {
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<AsyncOperation> s_PolledOperations = new List<AsyncOperation>();

        /// <summary>An operation that finishes in the background; polled each frame so its completed event fires.</summary>
        internal static void AddPolled(AsyncOperation op) => s_PolledOperations.Add(op);

        private static void PollOperations()
        {
            foreach (AsyncOperation op in s_PolledOperations.ToArray())
            {
                if (op.isDone) s_PolledOperations.Remove(op);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == (object)owner && !c.m_Done && match(c)) c.m_Done = true;
            }
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        private static void Step(Coroutine c)
        {
            c.m_WaitCoroutine = null;
            c.m_WaitOperation = null;
            c.m_EndOfFrame = false;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        c.m_Done = true;
                        ResumeWaiters(c);
                    }
                    continue;
                }
                object y = top.Current;
                c.m_ResumeFrame = Time.frameCount + 1;
                c.m_ResumeTime = 0;
                switch (y)
                {
                    case WaitForSeconds w:
                        c.m_ResumeTime = Time.s_Time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.m_EndOfFrame = true;
                        return;
                    case Coroutine other:
                        c.m_WaitCoroutine = other;
                        return;
                    case AsyncOperation op:
                        c.m_WaitOperation = op;
                        return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }

        /// <summary>As in Unity, a coroutine waiting on one that just finished goes on at once.</summary>
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine w in s_Coroutines.ToArray())
            {
                if (w.m_WaitCoroutine == finished && !w.m_Done) Step(w);
            }
        }

        private static bool Ready(Coroutine c)
        {
            if (c.m_WaitCoroutine != null) return c.m_WaitCoroutine.m_Done;
            if (c.m_WaitOperation != null) return c.m_WaitOperation.isDone;
            return Time.frameCount >= c.m_ResumeFrame && Time.s_Time >= c.m_ResumeTime - 1e-6;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_EndOfFrame != endOfFrame) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (endOfFrame || Ready(c)) Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }
}
