/*
 * A chart model: a PlotChartCode plus a collection of PlotSeries and an optional expected Range.
 * Title and Units are not stored; they are looked up from Code on each read through
 * PlotChartCodeExtensions. A copy constructor clones the chart's series one by one.
 */
using System.Collections.ObjectModel;
using Lorviren.Cloud.Scaffolding;

namespace Lorviren.Cloud.Plotting
{
    public class PlotChart
    {
        /// <summary>
        /// ObservableCollection lets bound views see series being added or removed.
        /// </summary>
        public ObservableCollection<PlotSeries> Series { get; set; } = new ObservableCollection<PlotSeries>();

        public PlotChart()
        {
            // A new chart has no expected range until one is assigned.
            ExpectedRange = null;
        }

        /// <summary>
        /// Each series is cloned with the PlotSeries copy constructor. ExpectedRange is a class, so
        /// the copy shares the same Range instance as rhs.
        /// </summary>
        public PlotChart(PlotChart rhs)
        {
            Code = rhs.Code;
            ExpectedRange = rhs.ExpectedRange;
            foreach (var series in rhs.Series)
            {
                this.Series.Add(new PlotSeries(series));
            }
        }

        /// <summary>
        /// Recomputed from Code on every read, so changing Code changes Title at once.
        /// </summary>
        public string Title => this.Code.Title();
        public string Units => this.Code.Units();
        public PlotChartCode Code { get; set; }

        public Range<double> ExpectedRange { get; set; }
    }

    public static class PlotChartCodeExtensions
    {
        /// <summary>
        /// Only the four listed codes have a title. Any other code returns null, and so does
        /// PlotChart.Title.
        /// </summary>
        public static string Title(this PlotChartCode plotCode)
        {
            switch (plotCode)
            {
                case PlotChartCode.OXYGEN_SATURATION:
                    return Lorviren.Cloud.Localizations.Localization.DEVICE_READING_BLOOD_OXYGEN;
                case PlotChartCode.PULSE_RATE:
                    return Lorviren.Cloud.Localizations.Localization.DEVICE_READING_PULSE_RATE;
                case PlotChartCode.PLETHYSMOGRAPH:
                    return Lorviren.Cloud.Localizations.Localization.DEVICE_READING_PLETHYSMOGRAPH;
                case PlotChartCode.AUSCULTATION:
                    return Lorviren.Cloud.Localizations.Localization.DEVICE_READING_AUSCULTATION;
            }

            return null;
        }

        /// <summary>
        /// Follows the same mapping as Title: four codes have units, and any other code gives null.
        /// </summary>
        public static string Units(this PlotChartCode plotCode)
        {
            switch (plotCode)
            {
                case PlotChartCode.OXYGEN_SATURATION:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_SPO2;
                case PlotChartCode.PULSE_RATE:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_BPM;
                case PlotChartCode.PLETHYSMOGRAPH:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_MMHG;
                case PlotChartCode.AUSCULTATION:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_DBFS;
            }

            return null;
        }
    }
}
