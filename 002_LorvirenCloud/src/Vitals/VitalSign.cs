/*
 * One vital reading: a value, its UTC time, the kind of vital and the device code it came from.
 * Copy duplicates all four properties.
 */
using System;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Plotting;

namespace Lorviren.Cloud.Vitals
{
    public class VitalSign
    {
        public PlotScalarCode PlotScalarCode { get; set; }
        public double Value { get; set; }
        public DateTime UTCTimestamp { get; set; }
        public VitalsType VitalsType { get; set; }

        public VitalSign()
        {
            // Newly created signs are stamped with the current UTC time.
            this.UTCTimestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// The initializer runs after the constructor, so the copy keeps the source's timestamp,
        /// not the time of copying.
        /// </summary>
        public static VitalSign Copy(VitalSign source)
        {
            if (source == null) return null;

            return new VitalSign()
            {
                PlotScalarCode = source.PlotScalarCode,
                UTCTimestamp = source.UTCTimestamp,
                Value = source.Value,
                VitalsType = source.VitalsType
            };
        }
    }
}
