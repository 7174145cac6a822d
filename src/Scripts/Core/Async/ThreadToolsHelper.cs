/*
 * Collects actions from any thread under a lock, then runs and empties the queue in its Update.
 */
using Scripts.Core.Types;
using System;
using System.Collections.Generic;

namespace Scripts.Core.Async
{
    public class ThreadToolsHelper : SingletonMonoBehaviour<ThreadToolsHelper>
    {
        private readonly object lockObject = new object();
        private readonly List<Action> actions = new List<Action>();

        public void Add(Action action)
        {
            lock (lockObject)
            {
                actions.Add(action);
            }
        }

        private void Update()
        {
            lock (lockObject)
            {
                // Count is re-read on each pass, so an action that queues another on this thread
                // runs it in the same frame, because the lock is re-entrant. A throwing action is
                // logged and the remaining actions still run.
                for (int i = 0; i < actions.Count; i++)
                {
                    if (actions[i] != null)
                    {
                        try
                        {
                            actions[i].Invoke();
                        }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogException(e);
                        }
                    }
                }
                actions.Clear();
            }
        }
    }
}
