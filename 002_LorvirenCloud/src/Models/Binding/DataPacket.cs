/*
 * Generic payload with a description; SyncPacket adds a SyncId to the same shape.
 */
using System;

namespace Lorviren.Cloud.Models.Binding
{
    public class DataPacket<T>
    {
        public String Description;
        public T Data;
    }

    public class SyncPacket<T> : DataPacket<T>
    {
        public String SyncId;
    }
}
