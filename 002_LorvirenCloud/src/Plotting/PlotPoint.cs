/*
 * One plotted sample: an optional value with its time, color, error, index and min/max bounds. The
 * copy constructor copies all seven properties.
 */
using System;

namespace Lorviren.Cloud.Plotting
{
    public class PlotPoint
    {
        public PlotPoint()
        {
            // Uses local time, unlike VitalSign and TimestampedWrapper, which stamp with UTC.
            Time = DateTime.Now;
        }

        /// <summary>
        /// Field-by-field copy.
        /// </summary>
        public PlotPoint(PlotPoint rhs)
        {
            Value = rhs.Value;
            Time = rhs.Time;
            Color = rhs.Color;
            Error = rhs.Error;
            Index = rhs.Index;
            Min = rhs.Min;
            Max = rhs.Max;
        }

        /// <summary>
        /// Nullable so that a sample can have no reading. VitalsFactory turns null into double.NaN.
        /// </summary>
        public double? Value { get; set; }
        public DateTime Time { get; set; }
        public PlotColor Color { get; set; }
        public double Error { get; set; }
        public double Index { get; set; }
        public double Max { get; set; }
        public double Min { get; set; }
    }
}
