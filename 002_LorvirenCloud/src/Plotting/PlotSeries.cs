/*
 * Holds one plotted series and turns series codes into titles and units. A series has a code, a
 * sample rate, a color and an observable point collection. Its copy constructor builds a new
 * PlotPoint for each source point, so adding or removing points on the copy leaves the source
 * untouched. The extensions return localized title and unit strings for known codes and null
 * otherwise.
 */
using System.Collections.ObjectModel;

namespace Lorviren.Cloud.Plotting
{
	public class PlotSeries
	{
		public ObservableCollection<PlotPoint> Points { get; set; } = new ObservableCollection<PlotPoint>();


		public PlotSeries()
		{
		}

		/// <summary>
		/// The Points initializer runs before this body, so the copied points are appended to a new
		/// empty collection.
		/// </summary>
		public PlotSeries(PlotSeries rhs)
		{
			Code = rhs.Code;
			Hertz = rhs.Hertz;
			Color = rhs.Color;

			foreach(var q in rhs.Points)
				Points.Add(new PlotPoint(q));
		}


		public PlotSeriesCode Code { get; set; }
		public double Hertz { get; set; }
		public PlotColor Color { get; set; }
	}


	public static class PlotSeriesCodeExtensions
	{
		public static string Title(this PlotSeriesCode plotCode)
		{
			switch(plotCode)
			{
				case PlotSeriesCode.TEST:                 return plotCode.ToString();
				case PlotSeriesCode.NONIN_ONYX_II_PLETH:  return Localizations.Localization.NONIN_ONYX_II_PLETH;
				case PlotSeriesCode.NONIN_ONYX_II_PR:     return Localizations.Localization.NONIN_ONYX_II_PR;
				case PlotSeriesCode.NONIN_ONYX_II_E_PR:   return Localizations.Localization.NONIN_ONYX_II_E_PR;
				case PlotSeriesCode.NONIN_ONYX_II_SPO2:   return Localizations.Localization.NONIN_ONYX_II_SPO2;
				case PlotSeriesCode.NONIN_ONYX_II_SPO2_FAST: return Localizations.Localization.NONIN_ONYX_II_SPO2_FAST;
				case PlotSeriesCode.NONIN_ONYX_II_SPO2_BB: return Localizations.Localization.NONIN_ONYX_II_SPO2_BB;
				case PlotSeriesCode.NONIN_ONYX_II_E_SPO2: return Localizations.Localization.NONIN_ONYX_II_E_SPO2;
				case PlotSeriesCode.LITTMANN_M3200_AUDIO: return Localizations.Localization.LITTMANN_M3200_AUDIO;
				case PlotSeriesCode.USB_PCP_AUDIO:        return Localizations.Localization.USB_PCP_AUDIO;
				// AUDIO shares the USB_PCP_AUDIO title, while TEST returns its enum name.
				case PlotSeriesCode.AUDIO:                return Localizations.Localization.USB_PCP_AUDIO;
				default:                                  return null;
			}
		}


		/// <summary>
		/// Only seven codes have units: three map to UNITS_BPM and four to UNITS_SPO2. The audio
		/// codes and TEST fall through to null.
		/// </summary>
		public static string Units(this PlotSeriesCode plotCode)
		{
			switch(plotCode)
			{
				case PlotSeriesCode.NONIN_ONYX_II_PLETH:  return Localizations.Localization.UNITS_BPM;
				case PlotSeriesCode.NONIN_ONYX_II_PR:     return Localizations.Localization.UNITS_BPM;
				case PlotSeriesCode.NONIN_ONYX_II_E_PR:   return Localizations.Localization.UNITS_BPM;
				case PlotSeriesCode.NONIN_ONYX_II_SPO2:   return Localizations.Localization.UNITS_SPO2;
				case PlotSeriesCode.NONIN_ONYX_II_SPO2_FAST: return Localizations.Localization.UNITS_SPO2;
				case PlotSeriesCode.NONIN_ONYX_II_SPO2_BB: return Localizations.Localization.UNITS_SPO2;
				case PlotSeriesCode.NONIN_ONYX_II_E_SPO2: return Localizations.Localization.UNITS_SPO2;
				default:                                  return null;
			}
		}
	}
}
