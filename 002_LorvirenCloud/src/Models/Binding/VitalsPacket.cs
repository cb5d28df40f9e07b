/*
 * One vitals reading: its type, a decimal value and a timestamp.
 */
using System;

namespace Lorviren.Cloud.Models.Binding
{
    public class VitalsPacket
    {
        public VitalsType VitalsType { get; set; }
        public Decimal Value { get; set; }
        public DateTime UTCTimestamp { get; set; }
    }
}
