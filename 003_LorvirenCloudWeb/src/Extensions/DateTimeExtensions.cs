/*
 * Rounds a DateTime's ticks down to the whole second, dropping any sub-second fraction.
 */
using System;

namespace Lorviren.Cloud.Web.Extensions
{
    public static class DateTimeExtensions
    {
        public static long TicksWithoutNanoseconds(this DateTime dt)
        {
            return dt.AddTicks(-(dt.Ticks % TimeSpan.TicksPerSecond)).Ticks;
        }
    }
}
