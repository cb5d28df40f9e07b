/*
 * Flat snapshots of a PlotChart and its series. Title and Units are copied as strings when the
 * snapshot is made. Each series keeps only its Code, Hertz and Color.
 */
using System.Collections.Generic;

namespace Lorviren.Cloud.Plotting
{
    public class PlotChartDescription
    {
        public string Title { get; set; }
        public string Units { get; set; }
        public PlotChartCode Code { get; set; }

        public List<PlotSeriesDescription> Series { get; set; } = new List<PlotSeriesDescription>();

        public PlotChartDescription()
        {
        }

        /// <summary>
        /// Title and Units are read once here. Changing the chart's Code later does not update this
        /// snapshot.
        /// </summary>
        public PlotChartDescription(PlotChart chart)
        {
            Title = chart.Title;
            Units = chart.Units;
            Code = chart.Code;

            foreach (var series in chart.Series)
            {
                Series.Add(new PlotSeriesDescription(series));
            }
        }
    }

    public class PlotSeriesDescription
    {
        public PlotSeriesCode Code { get; set; }
        public double Hertz { get; set; }
        public PlotColor Color { get; set; }

        public PlotSeriesDescription()
        {
        }

        /// <summary>
        /// Only Code, Hertz and Color are taken from the series.
        /// </summary>
        public PlotSeriesDescription(PlotSeries series)
        {
            Code = series.Code;
            Hertz = series.Hertz;
            Color = series.Color;
        }
    }
}
