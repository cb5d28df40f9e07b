using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace Lorviren.Cloud.Scaffolding
{
    /// <summary>
    /// Keeps recent items wrapped with their UTC arrival time, and raises Dequeued for each item it
    /// drops.
    /// </summary>
    public class TimeLimitedQueue<T>
    {

        private ConcurrentQueue<TimestampedWrapper<T>> q = new ConcurrentQueue<TimestampedWrapper<T>>();
        private object queueLock = new object();

        public TimeSpan Limit { get; set; }
        public DateTime LastElementDate { get; set; }

        public event Action<TimestampedWrapper<T>> Dequeued;

        public TimeLimitedQueue(TimeSpan limit)
        {
            this.Limit = limit;
        }

        public IEnumerable<TimestampedWrapper<T>> RawList()
        {
            return q.ToList();
        }

        public void Enqueue(T obj)
        {
            // Enqueue and the age check run under one lock so two producers cannot both drop the
            // same head.
            lock (queueLock)
            {
                TimestampedWrapper<T> element = new TimestampedWrapper<T>(obj);
                q.Enqueue(element);
                TimestampedWrapper<T> previous;
                // The peek reads the oldest element, not the one just added. Every element older
                // than Limit is dropped, oldest first.
                // With a 5 s limit, a head stamped at 10:00:00 is dropped when an item arrives
                // at 10:00:06.
                while (q.TryPeek(out previous) && (element.Date - previous.Date) > Limit)
                {
                    if (q.TryDequeue(out previous))
                    {
                        // The handler runs inside the lock, so a handler that calls Enqueue on
                        // another thread would block.
                        Dequeued?.Invoke(previous);
                    }
                }
            }
        }
    }
}
