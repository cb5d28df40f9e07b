/*
 * Display text for PlotScalarCode values. Title gives a name, Units gives the full unit label, and
 * ShortUnits swaps oxygen-saturation units for a percent label. Codes not handled return null from
 * both Title and Units.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorviren.Cloud.Plotting
{
    public static class PlotScalarCodeExtensions
    {
        /// <summary>
        /// Test codes return their raw enum name without localization, so TEST_O2 shows as
        /// "TEST_O2". Device codes get localized names. Any other code, such as UNKNOWN, returns
        /// null.
        /// </summary>
        public static string Title(this PlotScalarCode scalarCode)
        {
            switch (scalarCode)
            {
                case PlotScalarCode.TEST_PULSE:
                case PlotScalarCode.TEST_TEMPERATURE:
                case PlotScalarCode.TEST_BP_DIA:
                case PlotScalarCode.TEST_BP_SYS:
                case PlotScalarCode.TEST_RESP:
                case PlotScalarCode.TEST_O2:
                    return scalarCode.ToString();
                case PlotScalarCode.NONIN_ONYX_II_PR_D:
                    return Lorviren.Cloud.Localizations.Localization.NONIN_ONYX_II_PR_D;
                case PlotScalarCode.NONIN_ONYX_II_E_PR_D:
                    return Lorviren.Cloud.Localizations.Localization.NONIN_ONYX_II_E_PR_D;
                case PlotScalarCode.NONIN_ONYX_II_SPO2_D:
                    return Lorviren.Cloud.Localizations.Localization.NONIN_ONYX_II_SPO2_D;
                case PlotScalarCode.NONIN_ONYX_II_E_SPO2_D:
                    return Lorviren.Cloud.Localizations.Localization.NONIN_ONYX_II_E_SPO2_D;
            }

            return null;
        }

        /// <summary>
        /// Pulse and respiration share the BPM label, and both blood-pressure codes share mmHg.
        /// </summary>
        public static string Units(this PlotScalarCode scalarCode)
        {
            switch (scalarCode)
            {
                case PlotScalarCode.TEST_PULSE:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_BPM;
                case PlotScalarCode.TEST_TEMPERATURE:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_CELSIUS;
                case PlotScalarCode.TEST_BP_DIA:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_MMHG;
                case PlotScalarCode.TEST_BP_SYS:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_MMHG;
                case PlotScalarCode.TEST_RESP:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_BPM;
                case PlotScalarCode.TEST_O2:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_SPO2;


                case PlotScalarCode.NONIN_ONYX_II_PR_D:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_BPM;
                case PlotScalarCode.NONIN_ONYX_II_E_PR_D:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_BPM;
                case PlotScalarCode.NONIN_ONYX_II_SPO2_D:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_SPO2;
                case PlotScalarCode.NONIN_ONYX_II_E_SPO2_D:
                    return Lorviren.Cloud.Localizations.Localization.UNITS_SPO2;
            }

            return null;
        }

        /// <summary>
        /// Example: NONIN_ONYX_II_SPO2_D gives UNITS_PERCENT instead of UNITS_SPO2, while
        /// TEST_PULSE falls through to Units() and gives UNITS_BPM.
        /// </summary>
        public static string ShortUnits(this PlotScalarCode scalarCode)
        {
            // The list is rebuilt on every call. It holds the three oxygen-saturation codes, and
            // only those get the percent label.
            var percentUnits = new List<PlotScalarCode>
            {
                PlotScalarCode.TEST_O2,
                PlotScalarCode.NONIN_ONYX_II_E_SPO2_D,
                PlotScalarCode.NONIN_ONYX_II_SPO2_D
            };

            if (percentUnits.Contains(scalarCode))
            {
                return Lorviren.Cloud.Localizations.Localization.UNITS_PERCENT;
            }

            return scalarCode.Units();
        }
    }
}
