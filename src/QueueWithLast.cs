/*
 * Queue that also remembers the last enqueued item, even after dequeuing.
 */
using System.Collections.Generic;

public class QueueWithLast<T> : Queue<T>
{
    public T Last { get; private set; }

    public void Enqueue(T item)
    {
        Last = item;
        base.Enqueue(item);
    }
}
