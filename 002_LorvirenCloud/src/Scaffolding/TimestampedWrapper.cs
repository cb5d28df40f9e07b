/*
 * Pairs a value with its UTC creation time. TimeLimitedQueue compares these times to age out old
 * entries.
 */
using System;

namespace Lorviren.Cloud.Scaffolding
{
    public class TimestampedWrapper<T>
    {
        public T Data { get; set; }
        public DateTime Date { get; set; }

        public TimestampedWrapper(T data)
        {
            this.Data = data;
            // Set to the UTC time at construction. Because Date is settable, a caller can change
            // the timestamp after creation.
            this.Date = DateTime.UtcNow;
        }
    }
}
